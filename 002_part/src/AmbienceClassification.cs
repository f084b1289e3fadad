using System;

/// <summary>
/// What an ambience set holds: sound of the surroundings, played on the ambience controllers, or
/// music, played on the music controllers.
/// </summary>
[Serializable]
public enum AmbienceClassification {
	Ambience,
	Music
}
