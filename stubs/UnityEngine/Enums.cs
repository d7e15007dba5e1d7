// Stand-in for the Unity engine's enums (not the real engine): KeyCode, SystemLanguage, RuntimePlatform, CameraClearFlags, SendMessageOptions, with Unity's names and values.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic,
		Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian,
	}

	public enum RuntimePlatform
	{
		Android = 11,
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
