/*
 * Replaces the current scene with AdminScene whenever openAdminScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdminButtonController : MonoBehaviour
{
    public void openAdminScene()
    {
        SceneManager.LoadScene("AdminScene");
    }
}
