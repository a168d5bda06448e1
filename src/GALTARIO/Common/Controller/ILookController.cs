/*
 * Contract for turning a character and its camera from look input and managing cursor lock.
 */
using UnityEngine;

namespace GALTARIO.Common.Controller
{
    public interface ILookController
    {
        void Init(Transform character, Transform camera);
        void LookRotation(Transform character, Transform camera);
        void UpdateCursorLock();
    }
}
