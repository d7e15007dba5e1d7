/*
 * On Android, copies each named file from streaming assets into the temporary cache unless it is
 * already there, blocking until each read completes; on other platforms it does nothing.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public static class StreamingAssetsUtil {
	public static void Unpack(List<string> assets)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			var dstPath = Application.temporaryCachePath + "/";
			foreach (var asset in assets)
			{
				if (!File.Exists (dstPath + asset)) {
					var www = new WWW ( Path.Combine (Application.streamingAssetsPath, asset)	);
					while (!www.isDone) {
						// 待機
					}
					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.Log("Error unpacking '" + Path.Combine (Application.streamingAssetsPath, asset) + "'");
						dstPath = string.Empty;
						www.Dispose ();
						// On the first read error, the remaining files are skipped.
						break;
					}

					File.WriteAllBytes(dstPath + asset, www.bytes);
					www.Dispose ();
				}
			}
		}
	}
}
