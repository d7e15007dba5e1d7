/*
 * Derives from UISlicedSprite but overrides type again, fixing it at Tiled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite  {

	public override UISprite.Type type { get { return UISprite.Type.Tiled; } }
}
