/*
 * Collectable subclass with no added behaviour.
 */
using UnityEngine;

public class HairBall : Collectable {

}
