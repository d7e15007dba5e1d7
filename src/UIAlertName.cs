/*
 * Alert controller whose OK handler just closes it.
 */
using UnityEngine;

public class UIAlertName : UIController
{
    public void OnPushNameAlertOKButton() {
        Close();
    }
}
