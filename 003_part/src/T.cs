/*
 * Holds one language's UI and end-credit strings as a ScriptableObject asset, loaded from
 * Resources under "Standard/Language/" plus the language name. Static properties read from a
 * single shared current-language asset, loading it on first use. They pass the text through
 * ArabicFixer.Fix when that asset's needArabicFixes flag is set. activeLanguages builds a cached
 * list of configured languages whose asset has translationComplete set. The customLanguage setter,
 * Shift, UseNext and UsePrevious choose among those languages, and the asset is reloaded only when
 * the choice changes. get_ByRef maps enum members to the static properties by name through
 * reflection.
 */
using UnityEngine;
using System;
using System.Linq;
using ArabicSupport;
using System.Collections.Generic;


[Serializable]
public class T : ScriptableObject
{
	/// <summary>
	/// Cache for activeLanguages; null until its first read. Nothing here resets it, so the list is
	/// computed once per lifetime of the static state.
	/// </summary>
	[NonSerialized]
	static string[] _activeLanguages = null;

	/// <summary>
	/// Loaded asset that every static accessor reads. Unity's overloaded bool test in
	/// currentLanguage treats a destroyed asset like null, so it gets reloaded.
	/// </summary>
	[NonSerialized]
	static T _currentLanguage = null;

	/// <summary>
	/// Name of the language the player picked. It is only set through the customLanguage setter.
	/// While it is null or empty, UpdateCurrentLanguage falls back to the system language or
	/// English.
	/// </summary>
	[NonSerialized]
	static string _customLanguage = null;

	/// <summary>
	/// Each member name must match a static string property of T, compared ignoring case, because
	/// get_ByRef looks it up with GetProperty. A member without a matching property makes
	/// GetProperty return null, and get_ByRef then throws.
	/// </summary>
	[Serializable]
	public enum TRef
	{
		Ambience,
		Apply,
		Audio,
		Back,
		Blink_,
		Blue,
		CloakBlue,
		CloakButtonRecommended,
		CloakButtons,
		CloakRed,
		Controls,
		Custom,
		Down,
		Effects,
		Exit,
		Fullscreen,
		Graphics_,
		Jump,
		Left,
		Lights,
		LightsBest,
		LightsBetter,
		LightsGood,
		Load,
		Map,
		Master,
		Menu,
		Music,
		NewGame,
		Options,
		OverwritePart1,
		OverwritePart2,
		Red,
		Resolution_,
		Resume,
		Right,
		Standard,
		StandardAlt,
		ToggleCloak,
		Up,
		VSyncOff,
		VSyncOn,
		Windowed,
		MainMenu,
		Yes,
		No,
		MetaCurrentLanguage,
		Empty
	}
	/// <summary>
	/// Per-asset serialized text with English defaults; each language asset overrides these values.
	/// The leading underscore keeps each field apart from the static property of the same name that
	/// reads it.
	/// </summary>
	public string _Ambience = "Ambience";
	public string _Apply = "Apply";
	public string _Audio = "Audio";
	public string _Back = "Back";
	public string _Blink_ = "Blink";
	public string _Blue = "Blue";
	public string _CloakBlue = "Cloak Blue";
	/// <summary>
	/// The leading asterisk pairs with the trailing asterisk in _CloakButtons, so the two strings
	/// read as a label and its footnote.
	/// </summary>
	public string _CloakButtonRecommended = "*Cloak buttons are recommended for gamepads and gaming keyboards";
	public string _CloakButtons = "Cloak Buttons*";
	public string _CloakRed = "Cloak Red";
	public string _Controls = "Controls";
	public string _Custom = "Custom";
	public string _Down = "Down";
	public string _Effects = "Effects";
	public string _Exit = "Exit";
	public string _Fullscreen = "Fullscreen";
	public string _Graphics_ = "Graphics";
	public string _Jump = "Jump";
	public string _Left = "Left";
	public string _Lights = "Lights";
	public string _LightsBest = "Awesome";
	public string _LightsBetter = "Good";
	public string _LightsGood = "Simple";
	public string _Load = "Load";
	public string _Map = "Map";
	public string _Master = "Master";
	public string _Menu = "Menu";
	public string _Music = "Music";
	public string _NewGame = "New Game";
	public string _Options = "Options";
	public string _OverwritePart1 = "Overwrite";
	public string _OverwritePart2 = "Saved Game";
	public string _Red = "Red";
	public string _Resolution_ = "Resolution";
	public string _Resume = "Resume";
	public string _Right = "Right";
	public string _Standard = "Standard";
	public string _StandardAlt = "Standard Alt";
	public string _ToggleCloak = "Toggle Cloak";
	public string _Up = "Up";
	public string _VSyncOff = "VSync Off";
	public string _VSyncOn = "VSync On";
	public string _Windowed = "Windowed";
	public string _MainMenu = "Main Menu";
	public string _Yes = "Yes";
	public string _No = "No";
	public string _MetaCurrentLanguage = "English";
	public string _Empty = "Empty";

	/// <summary>
	/// Serialized inside each language asset through the endCredits field. Its static properties go
	/// through T.currentLanguage, so they follow the same language choice and Arabic handling as
	/// the top-level strings.
	/// </summary>
	[Serializable]
	public class EndCreditsTranslation
	{
		/// <summary>
		/// As with TRef, each member must match a static property of EndCreditsTranslation by name,
		/// because the second get_ByRef overload resolves it by reflection.
		/// </summary>
		[Serializable]
		public enum ECRef
		{
			ProjectLead,
			LeadProgrammer,
			ProgrammerBossDesigner,
			LevelDesigner,
			LeadSoundDesigner,
			SoundDesigner,
			Music,
			LeadQA,
			LeadArtist,
			EnvironmentArtist,
			EnemyArtist,
			Writer,
			BusinessManager,
			PR,
			ShortTermStudentAssistants,
			AlphaTesters,
			SpecialThanks
		}
		public string _ProjectLead = "Project Lead";
		public string _LeadProgrammer = "Lead Programmer";
		/// <summary>
		/// The embedded newline splits this title over two lines wherever it is shown. A
		/// translation needs its own newline to keep that layout.
		/// </summary>
		public string _ProgrammerBossDesigner = "Programmer and \n Boss Designer";
		public string _LevelDesigner = "Level Designer";
		public string _LeadSoundDesigner = "Lead Sound Designer";
		public string _SoundDesigner = "Sound Designer";
		public string _Music = "Music";
		public string _LeadQA = "Lead QA";
		public string _LeadArtist = "Lead Artist";
		public string _EnvironmentArtist = "Environment Artist";
		public string _EnemyArtist = "Enemy Artist";
		public string _Writer = "Writer";
		public string _BusinessManager = "Business Manager";
		public string _PR = "Press and \n Community Coordinator";
		public string _ShortTermStudentAssistants = "Short Term Student Assistants";
		public string _AlphaTesters = "Alpha Testers";
		public string _SpecialThanks = "Special Thanks";

		/// <summary>
		/// Every read goes through currentLanguage, so a language switch shows up on the next read
		/// without any refresh. ArabicFixer.Fix runs again on every read; its result is not cached.
		/// </summary>
		public static string ProjectLead
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._ProjectLead : ArabicFixer.Fix (currentLanguage.endCredits._ProjectLead); }
		}
		public static string LeadProgrammer
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._LeadProgrammer : ArabicFixer.Fix (currentLanguage.endCredits._LeadProgrammer); }
		}
		public static string ProgrammerBossDesigner
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._ProgrammerBossDesigner : ArabicFixer.Fix (currentLanguage.endCredits._ProgrammerBossDesigner); }
		}
		public static string LevelDesigner
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._LevelDesigner : ArabicFixer.Fix (currentLanguage.endCredits._LevelDesigner); }
		}
		public static string LeadSoundDesigner
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._LeadSoundDesigner : ArabicFixer.Fix (currentLanguage.endCredits._LeadSoundDesigner); }
		}
		public static string SoundDesigner
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._SoundDesigner : ArabicFixer.Fix (currentLanguage.endCredits._SoundDesigner); }
		}
		public static string Music
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._Music : ArabicFixer.Fix (currentLanguage.endCredits._Music); }
		}
		public static string LeadQA
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._LeadQA : ArabicFixer.Fix (currentLanguage.endCredits._LeadQA); }
		}
		public static string LeadArtist
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._LeadArtist : ArabicFixer.Fix (currentLanguage.endCredits._LeadArtist); }
		}
		public static string EnvironmentArtist
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._EnvironmentArtist : ArabicFixer.Fix (currentLanguage.endCredits._EnvironmentArtist); }
		}
		public static string EnemyArtist
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._EnemyArtist : ArabicFixer.Fix (currentLanguage.endCredits._EnemyArtist); }
		}
		public static string Writer
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._Writer : ArabicFixer.Fix (currentLanguage.endCredits._Writer); }
		}
		public static string BusinessManager
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._BusinessManager : ArabicFixer.Fix (currentLanguage.endCredits._BusinessManager); }
		}
		public static string PR
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._PR : ArabicFixer.Fix (currentLanguage.endCredits._PR);}
		}
		public static string ShortTermStudentAssistants
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._ShortTermStudentAssistants : ArabicFixer.Fix (currentLanguage.endCredits._ShortTermStudentAssistants); }
		}
		public static string AlphaTesters
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._AlphaTesters : ArabicFixer.Fix (currentLanguage.endCredits._AlphaTesters); }
		}
		public static string SpecialThanks
		{
			get { return (!currentLanguage.needArabicFixes) ? currentLanguage.endCredits._SpecialThanks : ArabicFixer.Fix (currentLanguage.endCredits._SpecialThanks); }
		}
	}
	/// <summary>
	/// Credit titles for this language; the static EndCreditsTranslation properties read them from
	/// the current asset.
	/// </summary>
	public EndCreditsTranslation endCredits;

	/// <summary>
	/// Each accessor below follows the same pattern: it resolves currentLanguage (loading it if
	/// needed) and returns the raw field, or the ArabicFixer.Fix output when needArabicFixes is
	/// true. If no asset could be loaded, currentLanguage is null and the read throws.
	/// </summary>
	public static string Ambience{ get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Ambience : ArabicFixer.Fix (currentLanguage._Ambience); } }
	public static string Apply { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Apply : ArabicFixer.Fix (currentLanguage._Apply); } }
	public static string Audio { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Audio : ArabicFixer.Fix (currentLanguage._Audio); } }
	public static string Back { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Back : ArabicFixer.Fix (currentLanguage._Back); } }
	public static string Blink_ { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Blink_ : ArabicFixer.Fix (currentLanguage._Blink_); } }
	public static string Blue { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Blue : ArabicFixer.Fix (currentLanguage._Blue); } }
	public static string CloakBlue { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._CloakBlue : ArabicFixer.Fix (currentLanguage._CloakBlue); } }
	public static string CloakButtonRecommended { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._CloakButtonRecommended : ArabicFixer.Fix (currentLanguage._CloakButtonRecommended); } }
	public static string CloakButtons { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._CloakButtons : ArabicFixer.Fix (currentLanguage._CloakButtons); } }
	public static string CloakRed { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._CloakRed : ArabicFixer.Fix (currentLanguage._CloakRed); } }
	public static string Controls { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Controls : ArabicFixer.Fix (currentLanguage._Controls); } }
	public static string Custom { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Custom : ArabicFixer.Fix (currentLanguage._Custom); } }
	public static string Down { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Down : ArabicFixer.Fix (currentLanguage._Down); } }
	public static string Effects { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Effects : ArabicFixer.Fix (currentLanguage._Effects); } }
	public static string Exit { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Exit : ArabicFixer.Fix (currentLanguage._Exit); } }
	public static string Fullscreen { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Fullscreen : ArabicFixer.Fix (currentLanguage._Fullscreen); } }
	public static string Graphics_ { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Graphics_ : ArabicFixer.Fix (currentLanguage._Graphics_); } }
	public static string Jump { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Jump : ArabicFixer.Fix (currentLanguage._Jump); } }
	public static string Left { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Left : ArabicFixer.Fix (currentLanguage._Left); } }
	public static string Lights { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Lights : ArabicFixer.Fix (currentLanguage._Lights); } }
	public static string LightsBest { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._LightsBest : ArabicFixer.Fix (currentLanguage._LightsBest); } }
	public static string LightsBetter { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._LightsBetter : ArabicFixer.Fix (currentLanguage._LightsBetter); } }
	public static string LightsGood { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._LightsGood : ArabicFixer.Fix (currentLanguage._LightsGood); } }
	public static string Load { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Load : ArabicFixer.Fix (currentLanguage._Load); } }
	public static string Map { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Map : ArabicFixer.Fix (currentLanguage._Map); } }
	public static string Master { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Master : ArabicFixer.Fix (currentLanguage._Master); } }
	public static string Menu { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Menu : ArabicFixer.Fix (currentLanguage._Menu); } }
	public static string Music { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Music : ArabicFixer.Fix (currentLanguage._Music); } }
	public static string NewGame { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._NewGame : ArabicFixer.Fix (currentLanguage._NewGame); } }
	public static string Options { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Options : ArabicFixer.Fix (currentLanguage._Options); } }
	public static string OverwritePart1 { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._OverwritePart1 : ArabicFixer.Fix (currentLanguage._OverwritePart1); } }
	public static string OverwritePart2 { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._OverwritePart2 : ArabicFixer.Fix (currentLanguage._OverwritePart2); } }
	public static string Red { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Red : ArabicFixer.Fix (currentLanguage._Red); } }
	public static string Resolution_ { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Resolution_ : ArabicFixer.Fix (currentLanguage._Resolution_); } }
	public static string Resume { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Resume : ArabicFixer.Fix (currentLanguage._Resume); } }
	public static string Right { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Right : ArabicFixer.Fix (currentLanguage._Right); } }
	public static string Standard { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Standard : ArabicFixer.Fix (currentLanguage._Standard); } }
	public static string StandardAlt { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._StandardAlt : ArabicFixer.Fix (currentLanguage._StandardAlt); } }
	public static string ToggleCloak { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._ToggleCloak : ArabicFixer.Fix (currentLanguage._ToggleCloak); } }
	public static string Up { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Up : ArabicFixer.Fix (currentLanguage._Up); } }
	public static string VSyncOff { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._VSyncOff : ArabicFixer.Fix (currentLanguage._VSyncOff); } }
	public static string VSyncOn { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._VSyncOn : ArabicFixer.Fix (currentLanguage._VSyncOn); } }
	public static string Windowed { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Windowed : ArabicFixer.Fix (currentLanguage._Windowed); } }
	public static string MainMenu { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._MainMenu : ArabicFixer.Fix (currentLanguage._MainMenu); } }
	public static string Yes { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Yes : ArabicFixer.Fix (currentLanguage._Yes); } }
	public static string No { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._No : ArabicFixer.Fix (currentLanguage._No); } }
	public static string MetaCurrentLanguage { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._MetaCurrentLanguage : ArabicFixer.Fix (currentLanguage._MetaCurrentLanguage); } }
	public static string Empty { get { return (!currentLanguage.needArabicFixes) ? currentLanguage._Empty : ArabicFixer.Fix (currentLanguage._Empty); } }

	/// <summary>
	/// Per-language scene titles, read by index through get_SceneName.
	/// </summary>
	public string[] sceneNames;

	public static bool UseNext() { return Shift (1); }
	public static bool UsePrevious() { return Shift (-1); }
	/// <summary>
	/// Moves the chosen language d steps through activeLanguages without wrapping, and returns
	/// whether it moved. Example with [English, German, French] and German chosen: Shift(1) selects
	/// French and returns true; a second Shift(1) gives index 3, returns false and keeps French.
	/// </summary>
	public static bool Shift (int d)
	{
		// IndexOf gives -1 when no language was chosen, or when the chosen name is not active. In
		// that case UseNext lands on index 0, and UsePrevious gives -2 and fails. This reads
		// _customLanguage, not the loaded asset, so a language picked by the system fallback does
		// not count as the starting point.
		int index = Array.IndexOf (activeLanguages, _customLanguage) + d;
		if (-1 < index && index < activeLanguages.Length)
		{
			// Assigns through the setter so the value is validated and the asset is reloaded.
			customLanguage = activeLanguages [index];
			return true;
		}
		return false;
	}

	// The languages that are enabled (i.e. translationComplete == true)
	public static string[] activeLanguages
	{
		get
		{
			// Built lazily on first access. It needs LanguageConfig.config to be available by
			// then.
			if (_activeLanguages == null)
			{
				List<string> activeLanguagesList = new List<string> ();
				foreach (string s in LanguageConfig.config.languages)
				{
					// Uses the same path scheme as UpdateCurrentLanguage, so an asset must sit
					// under a Resources folder at this path and be named exactly like the config
					// entry. Entries with no asset, or with translationComplete false, are
					// skipped. The remaining entries keep the config's order, which is the order
					// Shift steps through.
					T t = Resources.Load ("Standard/Language/" + s, typeof(T)) as T;
					if (t && t.translationComplete)
					{
						activeLanguagesList.Add (s);
					}
				}
				_activeLanguages = activeLanguagesList.ToArray ();
			}
			return _activeLanguages;
		}
	}

	/// <summary>
	/// Checked by every static accessor on the current asset to decide whether ArabicFixer.Fix is
	/// applied.
	/// </summary>
	public bool needArabicFixes = false;
	/// <summary>
	/// Only used to filter activeLanguages. An asset with this flag false can never be chosen
	/// through customLanguage.
	/// </summary>
	public bool translationComplete = false;

	// The current language translation, can be used for language customization as language settings object
	public static T currentLanguage
	{
		get
		{
			// Loads on the first access, and again whenever the previous load produced nothing or
			// the asset was destroyed.
			if (!_currentLanguage)
				UpdateCurrentLanguage ();
			return _currentLanguage;
		}
	}

	public static string customLanguage
	{
		get
		{
			return _customLanguage;
		}
		set
		{
			// Picks the requested name if it is active, otherwise the system language's enum name
			// (such as "German") if active, otherwise "English". "English" is used even when it is
			// not in activeLanguages. Example: value "Klingon" with an active system language
			// German gives "German". A null value also falls through to the fallbacks.
			string newID = (activeLanguages.Contains (value)) ? value : ((activeLanguages.Contains (Application.systemLanguage.ToString ())) ? Application.systemLanguage.ToString () : "English");
			// Compared before assigning so that setting the current value again skips the
			// Resources.Load in UpdateCurrentLanguage.
			bool changed = _customLanguage != newID;
			_customLanguage = newID;
			if (changed)
				UpdateCurrentLanguage ();
		}
	}
	/// <summary>
	/// Loads the asset for _customLanguage without checking activeLanguages; that check already
	/// happened in the setter. Otherwise it loads the system language if active, or English with no
	/// check. If the asset is missing, _currentLanguage becomes null, and currentLanguage will try
	/// again on its next read.
	/// </summary>
	public static void UpdateCurrentLanguage ()
	{
		if (!String.IsNullOrEmpty (_customLanguage))
			_currentLanguage = Resources.Load ("Standard/Language/" + _customLanguage, typeof(T)) as T;
		else if (activeLanguages.Contains (Application.systemLanguage.ToString ()))
			_currentLanguage = Resources.Load ("Standard/Language/" + Application.systemLanguage, typeof(T)) as T;
		else
			_currentLanguage = Resources.Load ("Standard/Language/English", typeof(T)) as T;
	}

	/// <summary>
	/// Maps an enum member to its text by name, for example TRef.NewGame to "NewGame" to the static
	/// NewGame property. GetValue(null, null) runs that property's getter, so the Arabic handling
	/// and lazy loading still apply.
	/// </summary>
	public static string get_ByRef (TRef index)
	{
		return typeof(T).GetProperty (index.ToString (), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase).GetValue (null, null) as string;
	}

	/// <summary>
	/// Looks only on EndCreditsTranslation, so ECRef.Music resolves to the credits Music property
	/// and never to T.Music.
	/// </summary>
	public static string get_ByRef (EndCreditsTranslation.ECRef index)
	{
		return typeof(EndCreditsTranslation).GetProperty (index.ToString (), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase).GetValue (null, null) as string;
	}

	/// <summary>
	/// Guards both ends of the range. For example, with three scene names, index 3 or -1 logs an
	/// error and returns "Unknown" instead of throwing.
	/// </summary>
	public static string get_SceneName(int index)
	{
		if (index < 0 || index >= currentLanguage.sceneNames.Length)
		{
			Debug.LogError ("SceneName of " + index + " requested, not found!");
			return "Unknown";
		}
		else
			return currentLanguage.sceneNames [index];
	}
}
