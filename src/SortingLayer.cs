/*
 * Pushes a sorting layer name and order onto every Renderer on the object, both at Awake and
 * whenever serialized values change in the editor; ExecuteInEditMode makes this run outside play
 * mode too.
 */
using UnityEngine;


[RequireComponent (typeof(Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour
{
	[SerializeField, SortingLayerAttribute]
	private string layerName = "Default";

	[SerializeField]
	private int orderInLayer;

	private Renderer _renderer;


	void Awake ()
	{
		LayerName = this.layerName;
		OrderInLayer = this.orderInLayer;
	}

	void OnValidate ()
	{
		LayerName = this.layerName;
		OrderInLayer = this.orderInLayer;
	}

	public string LayerName {
		get {
			return layerName;
		}
		set {
			this.layerName = value;
			// The setter stores the field first so the getter stays consistent, then updates all
			// the renderers.
			foreach (var i in GetComponents<Renderer>()) {
				i.sortingLayerName = this.layerName;
			}
		}
	}

	public int OrderInLayer {
		get {
			return orderInLayer;
		}
		set {
			this.orderInLayer = value;
			foreach (var i in GetComponents<Renderer>()) {
				i.sortingOrder = this.orderInLayer;
			}
		}
	}
}

class SortingLayerAttribute : PropertyAttribute
{
}
