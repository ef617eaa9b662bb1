/*
 * Draws an editor wire box, 1x4x1, hanging below this object.
 */
using UnityEngine;

public class UFODEBUG : MonoBehaviour
{
    private void OnDrawGizmos()
    {
       
        Gizmos.DrawWireCube(transform.position - Vector3.up * 2, new Vector3(1, 4, 1));
    }
}
