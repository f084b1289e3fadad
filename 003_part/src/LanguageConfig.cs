/*
 * Lazily loads one shared LanguageConfig asset from Resources at Standard/LanguageConfig, which
 * holds the list of language names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LanguageConfig : ScriptableObject
{
	[NonSerialized]
	static LanguageConfig languageConfig;

	public List<string> languages;

	public static LanguageConfig config {
		get {
			if (!languageConfig)
				languageConfig = (LanguageConfig)Resources.Load ("Standard/LanguageConfig", typeof (LanguageConfig));
			return languageConfig;
		}
	}
}
