using UnityEngine;

public class TouchControls : MonoBehaviour
{
    // Set by the on-screen controls, read by player.
    public static float playerMoveAxsisTouch;
    public static float playerTurnAxisTouch;
}
