/*
 * Draws a fixed credits text inside a clipped IMGUI group and moves it upward at a steady rate.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    /// <summary>
    /// Speed is in GUI pixels per second.
    /// </summary>
    public float speed = 29.0f;
    /// <summary>
    /// Vertical position of the label inside the group. It only decreases and is never reset.
    /// </summary>
    private float offset;

    public GUIStyle style;

    public Rect viewArea;

    void Start()
    {
        
    }

    void Update()
    {
        // At the default 29 per second, two seconds of frames move the text 58 pixels up.
        offset -= Time.deltaTime * speed;
    }

    void OnGUI()
    {
        // The group clips drawing to viewArea, and coordinates inside it are relative to
        // viewArea's corner, so the label starts at the area's top.
        GUI.BeginGroup(viewArea);
        Rect rect = new Rect(0, offset, viewArea.width, viewArea.height);
        string credits = "Lorem ipsum dolor sit amet, consectetur adipiscing elit.\nQuisque a mauris sit amet neque posuere molestie at laoreet lorem.\nSuspendisse accumsan pretium ante, sit amet tincidunt tortor tempor ac.\n \n \n \nSed condimentum mi id nisi egestas non vulputate urna porttitor.\nMauris sed mauris vitae velit imperdiet vulputate ut nec velit.\nMaecenas convallis posuere velit, quis interdum justo mattis vel.\n \n \n \nAliquam hendrerit ullamcorper dui, a laoreet dolor ornare sit amet.\nPraesent sed odio purus, a convallis tellus.\nNulla porttitor arcu vel ipsum luctus euismod.\n \n \n \nDuis tincidunt vehicula nisl, nec venenatis velit convallis non.\nSed semper metus egestas libero venenatis imperdiet.\nPellentesque venenatis orci nisi, vel fringilla dolor.\n \n \n \nNam at lacus massa, commodo pellentesque velit.\nIn accumsan velit sed nisi aliquam tristique.\nUt eu quam tellus, eu egestas diam.\n \n \n \nMaecenas vel dui vitae orci accumsan molestie.\nDonec pulvinar metus nec turpis rutrum quis gravida ante dignissim.\nUt quis justo quis nisl eleifend ornare non at ipsum.";
        GUI.Label(rect, credits, style);
        GUI.EndGroup();
    }
}
