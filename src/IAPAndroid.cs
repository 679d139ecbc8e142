/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds nothing.
 */
using UnityEngine;

public class IAPAndroid : MonoBehaviour {
}
