/*
 * Keeps the static counters on both learner agents in step with the scene. Awake and OnDestroy add
 * or remove an item from the caret or target count by its tag. The trigger callbacks count items
 * that overlap at least one other item, and each item's contacts and intrigger fields make an item
 * touching several others count once.
 */
using UnityEngine;

public class Items : MonoBehaviour
{
    public bool intrigger = false;
    /// <summary>
    /// Number of trigger overlaps currently reported against this item by other items.
    /// </summary>
    public int contacts = 0;

    public void Awake()
    {
        if(this.tag == "caret")
        {
            LearnerInstantiator.amount_caret_object++;
            LearnerModifyer.amount_caret_object++;
        }
        if(this.tag == "target")
        {
            LearnerInstantiator.amount_target_object++;
            LearnerModifyer.amount_target_object++;
        }
    }


    public void OnDestroy()
    {
        if(this.tag == "caret")
        {
            LearnerInstantiator.amount_caret_object--;
            LearnerModifyer.amount_caret_object--;
        }
        if(this.tag == "target")
        {
            LearnerInstantiator.amount_target_object--;
            LearnerModifyer.amount_target_object--;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Updates the other object, not this one, so when both items carry this script each side
        // counts its partner.
        Items other_object = other.gameObject.GetComponent<Items>();
        other_object.contacts++;
        if (!other_object.intrigger)
        {
            LearnerInstantiator.amount_collisioned_object++;
            LearnerModifyer.amount_collisioned_object++;
            other_object.intrigger = true;
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        Items other_object = other.gameObject.GetComponent<Items>();
        other_object.contacts--;
        // Only the last overlap ending removes the item from the count; e.g. contacts going from 2
        // to 1 keeps it counted.
        if (other_object.intrigger && other_object.contacts == 0)
        {
            LearnerInstantiator.amount_collisioned_object--;
            LearnerModifyer.amount_collisioned_object--;
            other_object.intrigger = false;
        }
    }


}
