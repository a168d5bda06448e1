/*
 * Assembly_CSharp attaches a singleton component to a GameObject named _PhotonService. That
 * component holds the chosen Photon region and runs a ten-second poller. The static HasValidRegion
 * and CurrentRegion read and write the region through the instance; with no instance they return
 * none or ignore the write. Start clears PUN's saved best region and resets the region. Each scene
 * load restarts the poller and adds to counter1, while counter2 counts poll ticks.
 */
using System.Collections;
using GALTARIO.Common.Unity;

namespace GALTARIO {
    class Assembly_CSharp {
        public static object instance;
        public Assembly_CSharp() {
            // An existing _PhotonService object is reused when found; each run of this constructor
            // still adds a new WatchDoc component.
            var go = UnityEngine.GameObject.Find("_PhotonService");
			if (null == go) {
				go = new UnityEngine.GameObject("_PhotonService");
			}
            instance = go.AddComponent<WatchDoc>();
        }
    }

    public class WatchDoc : UnitySingleton<WatchDoc> {
        public static bool HasValidRegion
        {
            get
            {
                return null != _instance && _instance.currentRegion != CloudRegionCode.none;
            }
        }

        public static CloudRegionCode CurrentRegion
        {
            get
            {
                return null == _instance ? CloudRegionCode.none : _instance.currentRegion;
            }

            set
            {
                if (null != _instance)
                {
                    _instance.currentRegion = value;
                }
            }
        }


        public bool running = false;
        public int counter1 = 0;
        public int counter2 = 0;
        public CloudRegionCode currentRegion = CloudRegionCode.none;

        protected override void Start()
        {
            base.Start();
            running = true;
            StartCoroutine(poller());
            UnityEngine.PlayerPrefs.DeleteKey("PUNCloudBestRegion");                // clear region code - forces me to hardcode region code in Photon server setting
            // Any region set before Start is replaced by none here.
            currentRegion = CloudRegionCode.none;
        }

        private IEnumerator poller() {
            yield return null;
            var interval = new UnityEngine.WaitForSeconds(10f);
            while (true) {
                updateStatePeriodically();
                yield return interval;
            }
        }

        private void OnLevelWasLoaded(int level) {
            // Stopping first ensures only one poller runs after each scene load.
            StopAllCoroutines();
            counter1++;
            StartCoroutine(poller());
        }

        private void updateStatePeriodically() {
            counter2++;
        }
    }
}
