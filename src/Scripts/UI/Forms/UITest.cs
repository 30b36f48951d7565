/*
 * Sets the UIWidget on the same object to red, green or blue, looking the widget up on each call.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{
    public void MakeItRed()
    {
        GetComponent<UIWidget>().color = Color.red;
    }
    
    public void MakeItGreen()
    {
        GetComponent<UIWidget>().color = Color.green;
    }
    
    public void MakeItBlue()
    {
        GetComponent<UIWidget>().color = Color.blue;
    }
}
