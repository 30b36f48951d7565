using UnityEngine;

public class UIFirstCollectDropDown : UIDropDown
{

}
