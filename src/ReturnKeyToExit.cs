using UnityEngine;

public class ReturnKeyToExit : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Ignored inside the Unity editor; only built players actually quit.
            Application.Quit();
        }
    }
}
