/*
 * Fetches campaign records from the API server and turns each one into a CampaignModel. LoadModels
 * waits for the HTTP service to report that it is ready; DoRequest then sends a GET. On success,
 * each list entry goes through MakeCampaignFromData and the whole list is handed to the callback.
 * The callback gets null when the HTTP service is missing or the request fails, so null means no
 * data rather than no campaigns.
 */
namespace GALTARIO.Game.Model.Loader {

    using UnityEngine;

    using System.Collections.Generic;

    using GALTARIO.Common.Service;
    using GALTARIO.Common.Model;

    public class CampaignModelLoader : GALTARIO.Game.Model.Loader.ModelLoader {

        private const string CAMPAIGNS_PREFIX = "CAMPAIGN.";

        private const string CAMPAIGNS_FOLDER = "Resources/Campaigns/";

        /// <summary>
        /// Built for each instance from the configured server address, so every loader created
        /// through Get reads the address current at that moment.
        /// </summary>
        private string CAMPAIGNS_URI = Storage.GameConfig.ApiServerAddress + "en/campaigns";

        public ModelCollectionType ModelType = ModelCollectionType.CAMPAIGN;

        public static CampaignModelLoader Get { get { return new CampaignModelLoader(); } }

        public CampaignModelLoader() { }

        public override void LoadModels(LoadCallback onModelsLoaded) {
            // With no callback there is nothing to receive results, so no request is made and
            // nothing is reported.
            if (onModelsLoaded == null) {
                return;
            }

            // If the network is not available for any reason, send null back and
            // do not wait.
            if (ServiceLocator.HTTP == null) {
                onModelsLoaded(null);
                return;
            }

            ServiceLocator.HTTP.RegisterRunStateListener((bool isReady) => {
                if (isReady) {
                    DoRequest(onModelsLoaded);
                }
            });
        }

        private void DoRequest(LoadCallback onModelsLoaded) {
            // Filled inside the success handler; an empty response array gives an empty list, not
            // null.
            List<IModel> models = new List<IModel>();

            // First request the campaigns from the API.
            ServiceLocator.HTTP.Get(CAMPAIGNS_URI, null,
                (rawData, headers) => {
                    object campaignsVariable = rawData;

                    // Make a campaigns list.
                    List<object> campaignsList = (List<object>)campaignsVariable;

                    // Convert each item to a CampaignModel
                    for (int i = 0; i < campaignsList.Count; ++i) {
                        Dictionary<string, object> campaignDictionary = campaignsList[i] as Dictionary<string, object>;

                        // Add a model now.
                        models.Add(MakeCampaignFromData(campaignDictionary));
                    }

                    // Send the models back to the callback.
                    onModelsLoaded(models);
                },
                (status, headers) => {
                    Debug.Log("Campaigns loading failed with status " + status);

                    onModelsLoaded(null);
                });
        }

        /// <summary>
        /// Reads id as a long and the other fields as strings, so each key must be present with
        /// those types in the response dictionary.
        /// </summary>
        private CampaignModel MakeCampaignFromData(Dictionary<string, object> data) {
            // The data comes in as a dictionary
            long id = (long)data["id"];

            // For example, an id of 42 gives CAMPAIGN.42 under the CAMPAIGN collection type.
            ID campID = new ID(CAMPAIGNS_PREFIX + id, ModelType);

            return new CampaignModel(campID) {
                CampaignTitle = (string)data["title"],
                Text = (string)data["web_text"],
                PictureUrl = (string)data["picture_url"],
                WebsiteUrl = (string)data["website_url"],
                startDate = (string)data["start_date"],
                EndDate = (string)data["end_date"]
            };
        }
    }
}
