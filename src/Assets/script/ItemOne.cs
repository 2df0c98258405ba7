/*
 * Items subtype with no added members; it inherits all counting behavior.
 */
using UnityEngine;

public class ItemOne : Items
{
}
