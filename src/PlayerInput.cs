/*
 * Each frame, passes the on-screen joystick's horizontal value to the Player's movement, unless
 * FinishingSystem.globalEpic is set. Jumping uses that same value.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class PlayerInput : MonoBehaviour
{
    private Player player;

    private bool isJumping;

    private float speed;

    private void Awake()
    {
        player = GetComponent<Player>();
    }

    private void Update()
    {
        if (!isJumping)
        {
            isJumping = (Input.GetButtonDown("Jump"));
        }

        float input = MovingController();

        // While globalEpic is set, Move is not called at all.
        if (!FinishingSystem.globalEpic)
        {
            player.Move(input);
        }
    }

    public float MovingController()
    {
        return InputJoystick.getHorizontal;
    }

    /// <summary>
    /// Jumps with the current joystick direction.
    /// </summary>
    public void Jumping()
    {
        player.Jump(MovingController());
    }
}
