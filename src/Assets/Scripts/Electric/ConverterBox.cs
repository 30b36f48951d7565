/*
 * Pairs two Wireable boxes so each is the other's converter, set up in Awake. Each box's arrow is
 * tinted with the colour for that box's power type and hidden. Every frame, each arrow is then
 * shown exactly while its box is activated.
 */
using UnityEngine;

[SelectionBase]
public class ConverterBox : MonoBehaviour
{

      public Wireable box1, box2;

      public GameObject box1arrow, box2arrow;

      void Awake()
      {
            box1.converter = box2;
            box2.converter = box1;

            // Both arrows start hidden regardless of the boxes' state; Update reveals them on the
            // first frame a box is activated.
            box1arrow.GetComponent<Renderer>().material.color = Constants.GetColorFromPowerType(box1.powerType);
            box1arrow.SetActive(false);

            box2arrow.GetComponent<Renderer>().material.color = Constants.GetColorFromPowerType(box2.powerType);
            box2arrow.SetActive(false);
      }

      // Update is called once per frame
      void Update()
      {
            // SetActive is only called when the arrow's state differs from the box's activated
            // flag.
            if (box1.activated != box1arrow.activeInHierarchy)
            {
                  box1arrow.SetActive(box1.activated);
            }

            if (box2.activated != box2arrow.activeInHierarchy)
            {
                  box2arrow.SetActive(box2.activated);
            }
      }

}
