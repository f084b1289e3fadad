// Stand-in for Boo's runtime: Boo.Lang.Runtime.RuntimeServices, the helpers compiled Boo code calls.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>
		/// Boo's `lhs in rhs`: true when an item of rhs equals lhs. Numbers compare by value across
		/// types (a boxed int equals the same long); nothing is a member of a null collection.
		/// </summary>
		public static bool op_Member(object lhs, IEnumerable rhs)
		{
			if (rhs == null)
				return false;
			foreach (object item in rhs)
				if (EqualityOperator(lhs, item))
					return true;
			return false;
		}

		/// <summary>Boo's `lhs not in rhs`.</summary>
		public static bool op_NotMember(object lhs, IEnumerable rhs)
		{
			return !op_Member(lhs, rhs);
		}

		/// <summary>
		/// Converts value to toType: null and values already of the type pass through, numbers and
		/// enums convert, and a conversion operator on either type is used; otherwise it throws.
		/// </summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			Type fromType = value.GetType();
			foreach (Type owner in new Type[] { toType, fromType })
				foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if (method.Name != "op_Implicit" && method.Name != "op_Explicit")
						continue;
					ParameterInfo[] parameters = method.GetParameters();
					if (method.ReturnType == toType && parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(fromType))
						return method.Invoke(null, new object[] { value });
				}
			if (value is IConvertible && (toType.IsPrimitive || toType.IsEnum || toType == typeof(decimal)))
			{
				if (toType.IsEnum)
					return Enum.ToObject(toType, value);
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("Cannot coerce " + fromType.FullName + " to " + toType.FullName + ".");
		}

		/// <summary>A boxed int, or another boxed number converted; null throws.</summary>
		public static int UnboxInt32(object value)
		{
			if (value == null)
				throw new NullReferenceException("Cannot unbox null to int.");
			if (value is int i)
				return i;
			return ((IConvertible)value).ToInt32(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Boo's slice s[begin:end]: negative ends count from the end of the string, ends past
		/// either side are clamped, and an empty range gives "".
		/// </summary>
		public static string Mid(string s, int begin, int end)
		{
			begin = NormalizeStringIndex(s, begin);
			end = NormalizeStringIndex(s, end);
			return end > begin ? s.Substring(begin, end - begin) : string.Empty;
		}

		/// <summary>A string position: negative counts from the end; the result lies in 0..s.Length.</summary>
		public static int NormalizeStringIndex(string s, int index)
		{
			if (index < 0)
				index += s.Length;
			return index < 0 ? 0 : (index > s.Length ? s.Length : index);
		}

		/// <summary>An array index: negative counts from the end. Out-of-range values are left for the access to reject.</summary>
		public static int NormalizeArrayIndex(Array array, int index)
		{
			return index < 0 ? index + array.Length : index;
		}

		/// <summary>A new array of resultingElementType holding lhs's items then rhs's.</summary>
		public static Array AddArrays(Type resultingElementType, Array lhs, Array rhs)
		{
			Array result = Array.CreateInstance(resultingElementType, lhs.Length + rhs.Length);
			Array.Copy(lhs, 0, result, 0, lhs.Length);
			Array.Copy(rhs, 0, result, lhs.Length, rhs.Length);
			return result;
		}

		static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			if (lhs == null)
				return rhs.Equals(lhs);
			if (rhs == null)
				return lhs.Equals(rhs);
			TypeCode left = NumberCode(lhs);
			TypeCode right = NumberCode(rhs);
			if (left != TypeCode.Empty && right != TypeCode.Empty && left != right)
			{
				if (IsFloating(left) || IsFloating(right))
					return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
				return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		/// <summary>The type code of a boxed number, or Empty for anything else (enums included).</summary>
		static TypeCode NumberCode(object value)
		{
			Type type = value.GetType();
			TypeCode code = Type.GetTypeCode(type);
			return !type.IsEnum && code >= TypeCode.SByte && code <= TypeCode.Decimal ? code : TypeCode.Empty;
		}

		static bool IsFloating(TypeCode code)
		{
			return code == TypeCode.Single || code == TypeCode.Double;
		}
	}
}
