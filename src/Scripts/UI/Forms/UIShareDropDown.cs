/*
 * UIDropDown subclass that adds nothing of its own and behaves exactly like UIDropDown.
 */
using UnityEngine;

public class UIShareDropDown : UIDropDown
{

}
