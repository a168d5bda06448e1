/*
 * Quits the application while Escape is held; anyKey is checked first, so the Escape test runs
 * only when some key is down.
 */
using UnityEngine;

namespace Testing.Photon
{
    public class QuitOnEscapeOrBackTest : MonoBehaviour
    {
        void Update()
        {
            if (Input.anyKey == true)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    Application.Quit();
                }
            }
        }
    }
}
