/*
 * ScriptableObject base that gives derived data assets a version number, starting at zero.
 */
using UnityEngine;

public class DataClassBase : ScriptableObject 
{
	public int DATA_VERSION = 0;
}
