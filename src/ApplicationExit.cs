/*
 * Quits the running application whenever its public Exit method is called.
 */
using UnityEngine;

public class ApplicationExit : MonoBehaviour
{
    public void Exit()
    {
        Application.Quit();
    }
}
