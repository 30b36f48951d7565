/*
 * Wireable that, after the base handling of an activated input, sets its local scale to 1.2 on
 * every axis.
 */
using UnityEngine;

public class TestInputMachine : Wireable
{
      Vector3 _big = new Vector3(1.2f, 1.2f, 1.2f);

      protected override void OnInputActivated()
      {
            base.OnInputActivated();

            if (transform.localScale != _big)
                  transform.localScale = _big;
      }
}
