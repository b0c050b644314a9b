/*
 * An empty component: it declares no fields, messages or methods.
 */
using UnityEngine;

public class dontGoThroughThings : MonoBehaviour {

}
