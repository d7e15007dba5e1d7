/*
 * Serializable sound entry: clip, volume defaulting to 1, UniqueNumber defaulting to -1.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundSetting {
	public AudioClip Clip;
	public float     Volume         = 1.0f;
	public int       UniqueNumber   = -1;
}
