/*
 * Scene-wide holder for the dialog box prefab and the hide-all event. The first instance to wake
 * becomes the static instance, and later ones leave it unchanged. The null check at raise time
 * covers the case where no box has subscribed.
 */
using System;
using UnityEngine;

public class DialogController : MonoBehaviour
{
    public static DialogController          instance;

    public DialogBox                        dialogBoxPrefab;

    public event EventHandler               AllDialogHidden;

    private void Awake()
    {
        if ( instance == null )
        {
            instance = this;
        }
    }

    /// <summary>
    /// Raises AllDialogHidden; each box not already hiding starts hiding.
    /// </summary>
    public void HideAllDialog()
    {
        if ( AllDialogHidden != null )
        {
            AllDialogHidden( this, null );
        }
    }
}
