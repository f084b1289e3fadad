/*
 * Holds four fadeable sound groups for the egg, serialized together as one settings object.
 */
using System;

[Serializable]
public class FaradeusEggSounds
{
	public SoundGroupOneFadeAble open;
	public SoundGroupOneFadeAble trigger;
	public SoundGroupOneFadeAble explode;
	public SoundGroupOneFadeAble eggMoveCycle;
}
