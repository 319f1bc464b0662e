/*
 * Counts the Battery-tagged colliders currently inside this 2D trigger; occupied is true whenever
 * that count is nonzero.
 */
using UnityEngine;

public class ExportTrigger : MonoBehaviour
{
    public int entryCount;

    public bool occupied
    {
        get
        {
            if (entryCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only batteries change the count.
        if (collision.tag == "Battery")
        {
            entryCount += 1;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Battery")
        {
            entryCount -= 1;
        }
    }
}
