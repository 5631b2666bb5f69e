/*
 * Runs the game's bust-out check, then slides its own dialog away through the required
 * DialogInterface.
 */
using UnityEngine;

[RequireComponent(typeof(DialogInterface))]
public class BustoutCheck : MonoBehaviour
{
    void CheckBustout()
    {        
        Game.Instance.BustOutCheck();
        DialogInterface di = GetComponent<DialogInterface>();
        di.Hide();
    }
}
