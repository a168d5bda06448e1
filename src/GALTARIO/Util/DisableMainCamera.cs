/*
 * Hides the scene's MainCamera-tagged object on load and lets static calls switch between it and a
 * player camera. Each Awake makes its own component the Instance, and the main camera it finds is
 * cached statically so a later instance can reuse it when the tag search finds nothing.
 * ShowMainCamera and HideMainCamera do nothing until some instance has woken.
 */
using UnityEngine;
using GALTARIO.Common.Unity;

namespace GALTARIO.Util
{
    public class DisableMainCamera : MonoBehaviour
    {
        private static DisableMainCamera Instance;
        private static GameObject _mainCamera; // workaround for Android, because FindGameObjectWithTag return null while in run-time

        [SerializeField] private GameObject mainCamera;

        [SerializeField] private GameObject playerCamera;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private void Awake()
        {
            Instance = this;
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            if (mainCamera != null)
            {
                mainCamera.SetActive(false);
                // Only the first camera found is cached; later finds do not replace it.
                if (_mainCamera == null)
                {
                    _mainCamera = mainCamera;
                }
            }
            else if (_mainCamera != null)
            {
                mainCamera = _mainCamera;
            }
        }

        public static void ShowMainCamera()
        {
            if (Instance != null)
            {
                logger.Log("TODO: Camera switch player OFF");
                // The main camera may be missing when neither the search nor the cache found one.
                if (Instance.mainCamera != null)
                {
                    Instance.mainCamera.SetActive(true);
                }
                Instance.playerCamera.SetActive(false);
            }
        }

        public static void HideMainCamera()
        {
            if (Instance != null)
            {
                logger.Log("TODO: Camera switch player ON");
                Instance.playerCamera.SetActive(true);
                if (Instance.mainCamera != null)
                {
                    Instance.mainCamera.SetActive(false);
                }
            }
        }
    }
}
