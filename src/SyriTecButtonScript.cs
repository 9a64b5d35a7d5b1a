using UnityEngine;

public class SyriTecButtonScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Meant for a UI button's click event. It opens the page in the platform's default browser.
    /// </summary>
    public void Pressed()
    {
        Application.OpenURL("https://studio-site.example/");
    }
}
