/*
 * Each instance adds its local position to the shared UICloudsDropItems.vecArray once, when it
 * wakes.
 */
using UnityEngine;

public class GoldCloudPos : MonoBehaviour
{
    private void Awake()
    {
        UICloudsDropItems.vecArray.Add(base.transform.localPosition);
    }
}
