/*
 * While the egg's trigger overlaps a collider, a GenericInteractable gets the first chance to take
 * the egg. Otherwise the egg settles into an enabled, unoccupied nest-tagged object: as a hatching
 * egg if the nest is empty, or as an extra egg if not.
 */
using UnityEngine;

public class EggEffect : MonoBehaviour 
{
    public EggDrawing egg;
    public Nest eggNest;
    bool _eggDetected = false;
	void OnTriggerStay(Collider other)
    {
        GenericInteractable gi = other.GetComponent<GenericInteractable>();
        if(gi && gi.Interact(DrawingType.Egg, this.gameObject))
        {
            return;
        }
        // The inNest and inFullNest flags stop this from running again on later physics steps.
        if(!egg.inNest && !egg.inFullNest && other.tag=="Nest")
        {
            eggNest = other.GetComponent<Nest>();
            if(!eggNest.enabled || eggNest.occupied)
            {
                return;
            
            }
            // FatBird nests are not marked occupied, so this check can still accept more eggs into
            // them.
            if(eggNest.hatchType!=HatchType.FatBird)
            {
                eggNest.SetOccupied();
            }
            egg.nest = eggNest;
            if (eggNest.IsEmpty())
            {
                egg.inNest = true;
                egg.hatchType = eggNest.hatchType;
            }
            else
            {
                egg.inFullNest = true;
            }
        }
    }
}
