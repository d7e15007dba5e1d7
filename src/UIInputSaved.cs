/*
 * Subclass of UIInput that declares no members, so it inherits all behavior unchanged.
 */
using UnityEngine;

public class UIInputSaved : UIInput {
}
