/*
 * Exposes a public OnJump method with an empty body.
 */
using UnityEngine;

public class FirstBalconiesScript : MonoBehaviour
{
    public void OnJump ()
    {

    }

}
