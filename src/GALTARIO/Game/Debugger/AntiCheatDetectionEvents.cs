/*
 * Reports cheat detections to the server's analytics endpoint. Each public handler passes a fixed
 * type code to SneakReport, which posts the device identifier and that code as form fields.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using GALTARIO.Common.Service;
using static GALTARIO.Game.Model.Storage;

namespace GALTARIO.Game.Debugger
{
    public class AntiCheatDetectionEvents : MonoBehaviour
    {
		protected ObscuredString _validationUrl = GameConfig.ApiServerAddress + "analytics";

        void SneakReport(int reportType)
        {
            // Without an HTTP service the report is dropped, not queued for later.
            if (ServiceLocator.HTTP == null) return;
            var fields = new Dictionary<string, string>();
            fields.Add("did", SystemInfo.deviceUniqueIdentifier);
            fields.Add("event", "1");
            fields.Add("data", reportType.ToString());
            // Both callbacks are empty, so a failed post is neither retried nor surfaced.
            ServiceLocator.HTTP.SecurePost(_validationUrl, fields,
            (rawData, headers) => { }, (status,headers) => { });
        }

        /// <summary>
        /// The data field carries only the codes 1, 2 and 3 from these handlers.
        /// </summary>
        public void OnSpeedHackDetected()
        {
            SneakReport(1);
        }

        public void OnInjectionDetected()
        {
            SneakReport(2);
        }

        public void OnObscuredTypeCheatingDetected()
        {
            SneakReport(3);
        }        
    }
}
