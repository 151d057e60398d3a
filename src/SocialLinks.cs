/*
 * Each public method opens one fixed external page through Application.OpenURL. The methods take
 * no arguments, so UI button events can call them directly.
 */
using UnityEngine;
using Evolution;

public class SocialLinks : MonoBehaviour 
{
    public void  Facebook()
    {
            Application.OpenURL("https://www.facebook.com/pages/Example-Studio/100000000000000");
    }

    public void  Twitter()
    { 
            Application.OpenURL("https://twitter.com/ExampleStudio");
    }

    public void  Homepage()
    {
            Application.OpenURL("http://www.example-studio.example/");
    }

    public void  Youtube()
    {
            Application.OpenURL("https://www.youtube.com/watch?v=EXAMPLE_VIDEO");
    }
}
