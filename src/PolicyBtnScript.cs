/*
 * Opens the privacy policy web page when the button is clicked.
 */
using UnityEngine;

public class PolicyBtnScript : MonoBehaviour {

    public void BtnClicked()
    {

        Application.OpenURL("http://studio.example/privacy.html");
    }
}
