/*
 * Converts the generated developer enum values to their names, with ProjectDeveloper.Any mapped to
 * an empty string.
 */
using System;

public static class ProjectDeveloperUtil {
	public static string GetString(ProjectDeveloper d) {
		return d == ProjectDeveloper.Any ? string.Empty : Enum.GetName(typeof(ProjectDeveloper), d);
	}

	public static string GetString(ProjectFixer f) {
		return Enum.GetName(typeof(ProjectFixer), f);
	}
}
