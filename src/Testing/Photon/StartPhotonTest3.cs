/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Testing.Photon
{
    public class StartPhotonTest3 : MonoBehaviour
    {
    }
}
