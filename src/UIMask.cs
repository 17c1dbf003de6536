/*
 * Holds one static flag, Block, that any code can read or set without an instance.
 */
using UnityEngine;

public class UIMask : MonoBehaviour
{
	public static bool Block;
}
