/*
 * Runs a fixed set of backend checks from a Unity component and reports each outcome through
 * PrintDebug. Start creates and starts one HttpService, then registers a listener that sends six
 * requests: plain and signed GET and POST to the mirror endpoint, the campaign list and the
 * version check. Each request gets two callbacks, one for success with the parsed response and
 * headers, and one for failure with a status and headers. The mirror tests check that every
 * key/value pair they sent comes back unchanged. The purchase-validation methods post fixed sample
 * receipts in the same way.
 */
using UnityEngine;
using System.Collections.Generic;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Common.Service;
using GALTARIO.Common.Service.Http;
using UnityEngine.UI;

/// <summary>
/// Attach to a scene object and optionally assign DebugPanel in the inspector; all state is the
/// shared http instance created in Start.
/// </summary>
public class TestSecureHTTP : MonoBehaviour {

    /// <summary>
    /// Every test method reads this field, so none of them may run before Start has assigned it.
    /// </summary>
    private HttpService http;
    /// <summary>
    /// Optional on-screen output; when null, results go only to the Unity log.
    /// </summary>
    public Text DebugPanel = null;

    private void Start () {
        http = new HttpService();
        http.Start();
        // The tests are sent from inside this listener rather than straight after Start, so they
        // wait until HttpService invokes it; each invocation sends all six again. The order here
        // is only the order of sending, because each result arrives later through its own callback
        // and may print in any order.
        http.RegisterRunStateListener( (lol) => { TestGet(); TestPost(); TestSecureGet(); TestSecurePost(); TestGetCampaigns(); TestCheckVersion();});
	}

    private void TestCheckVersion()
    {
        // The path is appended with no separator, so ApiServerAddress must already end with one
        // for the URL to be well formed; the same holds for every request below.
        string url = (string)GameConfig.ApiServerAddress + "check_updates";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("current", "test");
        data.Add("platform", "test");

        
        // The success callback ignores the response body, so any successful reply counts as a
        // valid version; only the failure callback reports the returned status.
        http.SecurePost(url, data, (rawData, headers) => {
            PrintDebug("*** Test VERSION: valid version!");
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test VERSION: invalid. Must update (status: " + status + ")");
        });
    }

    /// <summary>
    /// Builds a signed validation request for the store named google_play from fixed sample data
    /// plus this device's identifier, and prints the server's "valid" field.
    /// </summary>
    private void TestGooglePlayPurchase()
    {
        string url = (string)GameConfig.ApiServerAddress + "validateIAP";
        Dictionary<string, string> data = new Dictionary<string, string>();
        // did comes from SystemInfo.deviceUniqueIdentifier, so the same request carries a
        // different value on each device.
        data.Add("did", SystemInfo.deviceUniqueIdentifier);
        data.Add("jsonData", "{\"orderId\":\"12999763169054705758.1366733446200802\",\"packageName\":\"com.voidofheroes.galtario01gp\",\"productId\":\"100_gold\",\"purchaseTime\":1436526872437,\"purchaseState\":0,\"developerPayload\":\"payload:(-1310952030)\",\"purchaseToken\":\"cjabbonfmipnbkdjckdndgod.AO-J1Ozf0LNKD9t3iYjdCHdVF5e8-gO4Cw-Y8VyymdAvL45sw6eCFIW-UO84RY3RWio3--fsFdSroZmw86o3S5ZaGD1P7XUhMHAAgWBrj2DX8LH1jkL_EnngZDzVIh3d9oQaKI0daaiH\"}");
        data.Add("signature", "g2kh7tW+yP1m7/KHKknluWK0vD2WTIgYI1kV1v9Qw6HM2emIHaUvteB9V3eIwozyBsbvdWpid13/mujA1bpn1Rn63hn9BN1tQ8PScEu060vfUBefwlkrd2ntUWPIF1yZCBjgCalm+AmITv00hrFwfHkOGFSty4xRuwwJPX+g2ZINrNMvjeGEEbfBsLFICd41DeCjztLK3tCj/5l5GCDX0AB3EEmn2TZvi6eQgLBnRp/+DqpMFKGj5ssi8ge/0vEcz8eSRvNSfE50QW58vgHNFYQmaAEBCBIdDtiyg6RHIOmOoI8b9vdCAC+mhyvWKUrB5Tmi8RhYCPnSIvL52vH2aA==");
        data.Add("payload", "test payload");
        // The purchase requests share one set of keys; fields a store does not use are sent as
        // empty strings rather than left out.
        data.Add("receipt", string.Empty);
        data.Add("game", "GALTARIO");
        data.Add("store", "google_play");

        // The success callback assumes the parsed body is a Dictionary<string, object>; any other
        // shape throws InvalidCastException inside the callback instead of reaching the failure
        // branch.
        http.SecurePost(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            // Logs whether the cast produced an object, together with the runtime type of rawData,
            // to help diagnose the response shape.
            Debug.Log("obj is " + ((parsed == null) ? "null" : "valid") + ((rawData == null) ? "" : rawData.GetType().ToString()));
            // Indexing "valid" throws KeyNotFoundException if the response lacks that key; the
            // value is printed as returned, not interpreted.
            PrintDebug("*** Test GOOGLE_PLAY : success! IsValid: " + parsed["valid"]);
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test GOOGLE_PLAY fail.. status " + status);
        });
    }

    /// <summary>
    /// Same request layout as the other purchase tests, with store set to amazon_store and the
    /// purchase described only by jsonData.
    /// </summary>
    private void TestAmazonPurchase()
    {
        string url = (string)GameConfig.ApiServerAddress + "validateIAP";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("did", SystemInfo.deviceUniqueIdentifier);
        data.Add("jsonData", "{\"purchaseToken\":\"qAYfeCMsAZkKgfkO7CXwlv1rtBM6_atj5MSdJMM1Lzc=:1:11\",\"purchaseStatus\":\"SUCCESSFUL\",\"orderId\":\"09b397fc-08a5-4afa-bb2c-a818ba1a3727\",\"itemType\":\"CONSUMABLE\",\"userId\":\"9xQcXw0moG1iWsujI_vXsQkSdN9DEWjNHzr7joWYpN4=\",\"productId\":\"galtario.am.gold.001\"}");
        // No signature is sent for this store, so the server has only the JSON fields to work
        // with.
        data.Add("signature", string.Empty);
        data.Add("payload", "test payload");
        data.Add("receipt", string.Empty);
        data.Add("game", "GALTARIO");
        data.Add("store", "amazon_store");

        http.SecurePost(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            PrintDebug("*** Test AMAZON : success! IsValid: " + parsed["valid"]);
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test AMAZON fail.. status " + status);
        });
    }

    /// <summary>
    /// Same request layout again with store set to apple_store; here the receipt field is filled as
    /// well as jsonData.
    /// </summary>
    private void TestApplePurchase()
    {
        string url = (string)GameConfig.ApiServerAddress + "validateIAP";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("did", SystemInfo.deviceUniqueIdentifier);
        data.Add("jsonData", "{\"sku\":\"galtario.ap.gold.003\",\"receipt\":\"ewoJInNpZ25hdHVyZSIgPSAiQXBkeEpkdE53UFUyckE1L2NuM2tJTzFPVGsyNWZlREthMGFhZ3l5UnZlV2xjRmxnbHY2UkY2em5raUJTM3VtOVVjN3BWb2IrUHFaUjJUOHd5VnJITnBsb2YzRFgzSXFET2xXcSs5MGE3WWwrcXJSN0E3ald3dml3NzA4UFMrNjdQeUhSbmhPL0c3YlZxZ1JwRXI2RXVGeWJpVTFGWEFpWEpjNmxzMVlBc3NReEFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBM0xURXlJREExT2pVME9qTTFJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TkRJd09UYzJOelU0T0RJaU93b0pJbTl5YVdkcGJtRnNMWFJ5WVc1ellXTjBhVzl1TFdsa0lpQTlJQ0l4TnpBd01EQXdNamswTkRrME1qQWlPd29KSW1KMmNuTWlJRDBnSWpFdU5DSTdDZ2tpWVhCd0xXbDBaVzB0YVdRaUlEMGdJalExTURVME1qSXpNeUk3Q2draWRISmhibk5oWTNScGIyNHRhV1FpSUQwZ0lqRTNNREF3TURBeU9UUTBPVFF5TUNJN0Nna2ljWFZoYm5ScGRIa2lJRDBnSWpFaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFek5ESXdPVGMyTnpVNE9ESWlPd29KSW1sMFpXMHRhV1FpSUQwZ0lqVXpOREU0TlRBME1pSTdDZ2tpZG1WeWMybHZiaTFsZUhSbGNtNWhiQzFwWkdWdWRHbG1hV1Z5SWlBOUlDSTVNRFV4TWpNMklqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSmpiMjB1ZW1Wd2RHOXNZV0l1WTNSeVltOXVkWE11YzNWd1pYSndiM2RsY2pFaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EY3RNVElnTVRJNk5UUTZNelVnUlhSakwwZE5WQ0k3Q2draWIzSnBaMmx1WVd3dGNIVnlZMmhoYzJVdFpHRjBaU0lnUFNBaU1qQXhNaTB3TnkweE1pQXhNam8xTkRvek5TQkZkR012UjAxVUlqc0tDU0ppYVdRaUlEMGdJbU52YlM1NlpYQjBiMnhoWWk1amRISmxlSEJsY21sdFpXNTBjeUk3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EY3RNVElnTURVNk5UUTZNelVnUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0NuMD0iOwoJInBvZCIgPSAiMTciOwoJInNpZ25pbmctc3RhdHVzIiA9ICIwIjsKfQ==\"}");
        data.Add("signature", string.Empty);
        data.Add("payload", "test payload");
        // Only this test sends a non-empty receipt; the other two purchase tests leave it empty.
        data.Add("receipt", "ewoJInNpZ25hdHVyZSIgPSAiQXBkeEpkdE53UFUyckE1L2NuM2tJTzFPVGsyNWZlREthMGFhZ3l5UnZlV2xjRmxnbHY2UkY2em5raUJTM3VtOVVjN3BWb2IrUHFaUjJUOHd5VnJITnBsb2YzRFgzSXFET2xXcSs5MGE3WWwrcXJSN0E3ald3dml3NzA4UFMrNjdQeUhSbmhPL0c3YlZxZ1JwRXI2RXVGeWJpVTFGWEFpWEpjNmxzMVlBc3NReEFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBM0xURXlJREExT2pVME9qTTFJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TkRJd09UYzJOelU0T0RJaU93b0pJbTl5YVdkcGJtRnNMWFJ5WVc1ellXTjBhVzl1TFdsa0lpQTlJQ0l4TnpBd01EQXdNamswTkRrME1qQWlPd29KSW1KMmNuTWlJRDBnSWpFdU5DSTdDZ2tpWVhCd0xXbDBaVzB0YVdRaUlEMGdJalExTURVME1qSXpNeUk3Q2draWRISmhibk5oWTNScGIyNHRhV1FpSUQwZ0lqRTNNREF3TURBeU9UUTBPVFF5TUNJN0Nna2ljWFZoYm5ScGRIa2lJRDBnSWpFaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFek5ESXdPVGMyTnpVNE9ESWlPd29KSW1sMFpXMHRhV1FpSUQwZ0lqVXpOREU0TlRBME1pSTdDZ2tpZG1WeWMybHZiaTFsZUhSbGNtNWhiQzFwWkdWdWRHbG1hV1Z5SWlBOUlDSTVNRFV4TWpNMklqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSmpiMjB1ZW1Wd2RHOXNZV0l1WTNSeVltOXVkWE11YzNWd1pYSndiM2RsY2pFaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EY3RNVElnTVRJNk5UUTZNelVnUlhSakwwZE5WQ0k3Q2draWIzSnBaMmx1WVd3dGNIVnlZMmhoYzJVdFpHRjBaU0lnUFNBaU1qQXhNaTB3TnkweE1pQXhNam8xTkRvek5TQkZkR012UjAxVUlqc0tDU0ppYVdRaUlEMGdJbU52YlM1NlpYQjBiMnhoWWk1amRISmxlSEJsY21sdFpXNTBjeUk3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EY3RNVElnTURVNk5UUTZNelVnUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0NuMD0iOwoJInBvZCIgPSAiMTciOwoJInNpZ25pbmctc3RhdHVzIiA9ICIwIjsKfQ==");
        data.Add("game", "GALTARIO");
        data.Add("store", "apple_store");

        // The log call below runs before the cast, so the runtime type of rawData is recorded
        // before an InvalidCastException could stop the callback.
        http.SecurePost(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            Debug.Log("rawData is " + ((rawData==null) ? "null" : "valid") + ((rawData==null) ? "" : rawData.GetType().ToString()));
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            PrintDebug("*** Test APPLE : success! IsValid: " + parsed["valid"]);
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test APPLE fail.. status " + status);
        });
    }

    /// <summary>
    /// Fetches the campaign list with a plain GET and no parameters; success only reports how many
    /// entries came back.
    /// </summary>
    private void TestGetCampaigns()
    {
        string url = (string)GameConfig.ApiServerAddress + "en/campaigns";

        // The data argument is null because this request sends no query parameters.
        http.Get(url, null, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            List<object> parsed = (List<object>)rawData;
            PrintDebug("*** Test Campaigns : success! " + parsed.Count);
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test Campaigns : fail!! Status: " + status);
        });
    }

    /// <summary>
    /// Sends two fixed pairs as a plain GET and counts how many come back unchanged under the same
    /// keys.
    /// </summary>
    private void TestGet()
    {
        string url = (string)GameConfig.ApiServerAddress + "mirror";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("armando", "cisterna");
        data.Add("balena", "truciolo");

        // The callback closes over data, so it compares against exactly the pairs that were sent.
        http.Get(url, data, (rawData, headers) => {
            // Counts exact matches; the test passes only when this equals data.Count.
            int rightReceived = 0;
            // parse the JSON we received into the proper data structure
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            foreach (var item in data)
            {
                // Both sides are typed string, so == compares contents. A key absent from the
                // reply throws KeyNotFoundException, a non-string value throws
                // InvalidCastException, and a null value simply fails to match.
                if (item.Value == (string)parsed[item.Key])
                {
                    rightReceived += 1;
                }
                // Prints the sent pair, not the returned one, so a mismatch shows up only in the
                // final verdict line.
                PrintDebug(item.Key + ": " + item.Value.ToString());
            }
            // Example: if "armando" comes back as "cisterna" but "balena" comes back altered,
            // rightReceived is 1 against a Count of 2, and the mismatch message is printed.
            if (rightReceived == data.Count) PrintDebug("*** Test GET : success! ");
            else PrintDebug("*** Test GET : fail!! Returned parameters mismatch ");

        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test Get : fail!! Status: " + status);
        });
    }

    /// <summary>
    /// Same echo check as TestGet but sent as a plain POST, without printing the individual pairs.
    /// </summary>
    private void TestPost()
    {
        string url = (string)GameConfig.ApiServerAddress + "mirror";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("mormone", "brewry");
        data.Add("gazosa", "sagacia");

        http.Post(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            int rightReceived = 0;
            // The reply must again be a flat Dictionary<string, object> keyed by the field names
            // that were posted.
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            foreach (var item in data)
            {
                if (item.Value == (string)parsed[item.Key])
                {
                    rightReceived += 1;
                }
            }
            // All or nothing: one differing or missing value out of the two makes the whole test
            // fail.
            if (rightReceived == data.Count) PrintDebug("*** Test POST : success! ");
            else PrintDebug("*** Test POST : fail!! Returned parameters mismatch ");
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test Get fail.. status " + status);
        });
    }

    /// <summary>
    /// Same echo check through SecurePost, so the sent values must come back unchanged after the
    /// signed round trip.
    /// </summary>
    private void TestSecurePost()
    {
        string url = (string)GameConfig.ApiServerAddress + "mirror";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("barolo", "cagliostro");
        data.Add("cartonio", "salute");

        // Shares the callback shape with TestPost; only the transport call and the message labels
        // differ.
        http.SecurePost(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            int rightReceived = 0;
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            foreach (var item in data)
            {
                if (item.Value == (string)parsed[item.Key])
                {
                    rightReceived += 1;
                }
            }
            // Passing means the server accepted the signed request and returned both fields
            // unchanged.
            if (rightReceived == data.Count) PrintDebug("*** Test SECURE POST : success! ");
            else PrintDebug("*** Test SECURE POST : fail!! Returned parameters mismatch ");
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test SECURE POST fail.. status " + status);
        });
    }

    /// <summary>
    /// Signed counterpart of TestGet; it also prints each sent pair before the verdict.
    /// </summary>
    private void TestSecureGet()
    {
        string url = (string)GameConfig.ApiServerAddress + "mirror";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("fragranza", "ostello");
        data.Add("figliastro", "principio");

        // SecureGet receives the same dictionary the comparison loop later reads, so those pairs
        // must not be changed after this call.
        http.SecureGet(url, data, (rawData, headers) => {
            // parse the JSON we received into the proper data structure
            int rightReceived = 0;
            Dictionary<string, object> parsed = (Dictionary<string, object>)rawData;
            foreach (var item in data)
            {
                // Same comparison rules as the plain tests: exact string equality, with the same
                // exceptions for a missing key or a non-string value.
                if (item.Value == (string)parsed[item.Key])
                    rightReceived += 1;
                PrintDebug(item.Key+": "+item.Value.ToString());
            }
            // Example: if both "fragranza" and "figliastro" echo back unchanged, rightReceived is
            // 2, equal to data.Count, and success is printed.
            if (rightReceived == data.Count) PrintDebug("*** Test SECURE GET : success! ");
            else PrintDebug("*** Test SECURE GET : fail!! Returned parameters mismatch ");
        }, (status, headers) => {
            // an error occured while loading/initalizing data
            // show generic error message
            PrintDebug("*** Test SECURE get : fail!! Status: " + status);
        });
    }

    /// <summary>
    /// Single output path for every test, writing to both the Unity log and the optional panel.
    /// </summary>
    private void PrintDebug(string mex)
    {
        Debug.Log(mex);
        // The null check lets the component run without a panel assigned.
        if (DebugPanel != null)
        {
            // Appends with a trailing newline so each message takes its own line; the text only
            // grows, because nothing here clears it.
            DebugPanel.text += mex + "\n";
        }
    }
}
