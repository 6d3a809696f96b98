/*
 * Empty marker. While any instance exists, Map4_GameStateController skips forced game over.
 */
using UnityEngine;

public class IgnoreGameOver : MonoBehaviour
{
}
