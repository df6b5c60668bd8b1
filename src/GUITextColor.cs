//extend the GUIText component to enable color setting
//in the Unity Editor
using UnityEngine;

public class GUITextColor : MonoBehaviour
{
    public string rgbColor; //editable color variable

    // Use this for initialization
    void Start()
    {
        //convert the rgbColor translating it into an int
        int color = int.Parse(rgbColor);

        //do the bit stuff to get rgb values
        float r = ((color & 0xff0000) >> 16) / 255.0f;
        // rgbColor is parsed as a decimal number, not hex. For example "16711680" (0xFF0000) gives
        // r 1, g 0, b 0.
        float g = ((color & 0x00ff00) >> 8) / 255.0f;
        float b = ((color & 0x0000ff)) / 255.0f;
        Color tmpColor = new Color(r, g, b);

        //set the color material for the GUIText component
        GetComponent<GUIText>().material.color = tmpColor;
    }
		

}
