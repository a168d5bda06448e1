using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;


namespace GALTARIO.Game.UI.Template
{
    /// <summary>
    /// Code reddeeming over HTTP.
    /// - make HTTP call with current user's device ID as param
    /// - if success, give player the reward
    /// - if code not valid or any other error shows it
    /// </summary>
    public class PageRedeem : UITemplate
    {
        protected ObscuredString _redeemUrl;

        private InputField _input;
        private Button _submitButton;
        private Text _message;

        private Image _waitIcon;

        [SerializeField]
        private string WrongCode;
        [SerializeField]
        private string InvalidCode;
        [SerializeField]
        private string FailConnection;
        [SerializeField]
        private string CodeAccepted;

        [SerializeField]
        private string ListMexTitle;
        [SerializeField]
        private string ListMex;

        [SerializeField]
        private float SpinSpeed = 300.0f;

        private void Awake()
        {
            _redeemUrl = Storage.GameConfig.ApiServerAddress + "redeem_code";
        }

        public override void Render()
        {
            _input = transform.FindChild("InputField").GetComponent<InputField>();
            _submitButton = transform.FindChild("RedeemButton").GetComponent<Button>();
            _message = transform.FindChild("Message").GetComponent<Text>();
            _waitIcon = transform.FindChild("WaitIcon").GetComponent<Image>();

            _waitIcon.gameObject.SetActive(false);
            _message.gameObject.SetActive(false);

            // Render runs again on each later show: the old listeners go first, so one click posts once.
            _submitButton.onClick.RemoveListener(Redeem);
            _input.onValueChange.RemoveListener(OnCodeChange);
            _submitButton.onClick.AddListener(Redeem);
            _input.onValueChange.AddListener(OnCodeChange); 
        }

        private void Redeem()
        {
            string code = _input.text.Trim();
            if (!ValidateCode(code))
            {
                ShowMessage(WrongCode);     //code is not right
                EventSystem.current.SetSelectedGameObject(_input.gameObject); //move pointer focus on the input field
                _input.OnPointerClick(new PointerEventData(EventSystem.current)); 
                return; 
            }

            //all checked, start redeem with server
            if (ServiceLocator.HTTP != null && ServiceLocator.HTTP.IsRunning)
            {
                SpinIcon();
                ServiceLocator.HTTP.SecurePost(_redeemUrl, MakeData(code), OnSuccess, OnFail);
            }
            else
            {
                ShowMessage(FailConnection);
            }
        }

        /// <summary>
        /// Call back for a successfull connection. 
        /// 
        /// </summary>
        /// <param name="rawData"></param>
        /// <param name="headers"></param>
        private void OnSuccess(object rawData, Dictionary<string, string> headers)
        {
            Debug.Log("Received type " + rawData.GetType() + " " + rawData); 
            //4 response we get a dictonary with obj array -> id (unique id), name (code), keycode (gear.id)
            List<object> responseList = (List<object>) rawData;
            List<ID> ids = new List<ID>();
            string gears = string.Empty;

            if (responseList.Count == 0)
                OnFail(404, null);

            else {
                for (int i = 0; i < responseList.Count; ++i)
                {
                    Dictionary<string, object> data = (Dictionary<string, object>) responseList[i];
                    object rawId;
                    if (data.TryGetValue("keycode", out rawId))
                    {
                        ID gear = ID.StrToID(rawId.ToString());
                        Debug.Log("gift: " + gear);
                        if (!gear.IsNullOrUnassinged())
                        {
                            ids.Add(gear);

                            switch (gear.InCollection)
                            {
                                case ModelCollectionType.WEAPONS:
                                    WeaponModel weapon = Storage.GetWeapon(gear);
                                    weapon.GetInfo().IsOwned = true;
                                    weapon.GetInfo().IsResearched = true;
                                    gears += "\n" + weapon.WeaponName; 
                                    break;

                                case ModelCollectionType.MECHS:
                                    MechModel mech = Storage.GetMech(gear);
                                    mech.GetInfo().IsOwned = true;
                                    mech.GetInfo().IsResearched = true;
                                    gears += "\n" + mech.MechName;
                                    break;
                            }
                        }
                    }
                }

                if (ids.Count > 0)
                {
                    ShowMessage(CodeAccepted);
                    WindowManager.Instance.ShowModal(ListMexTitle, Localization.Format(ListMex, gears)); 
                    StopIcon();

                    //save local data with new items
                    Storage.SaveGame();
                }

                else
                {
                    OnFail(404, null);
                }
            }
        }

        /// <summary>
        /// Callback for connection failure
        /// </summary>
        /// <param name="status"></param>
        /// <param name="headers"></param>
        private void OnFail(int status, Dictionary<string, string> headers)
        {
            ShowMessage(InvalidCode);
            StopIcon(); 
        }

        /// <summary>
        /// Data content for the post call
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private Dictionary<string, string> MakeData(string code)
        {
            return new Dictionary<string, string>
            {
                {"did", SystemInfo.deviceUniqueIdentifier},
                {"code", code},
                {"lang", "en"}
            };
        }
        /// <summary>
        /// handle user input in the field
        /// </summary>
        /// <param name="data"></param>
        private void OnFieldFocus(PointerEventData data)
        {
            _message.gameObject.SetActive(false);
        }

        private void OnCodeChange(string code)
        {
            _input.text = code.ToUpper().Trim();
            if (_message.isActiveAndEnabled) HideMessage();
        }

        /// <summary>
        /// Check if the code respect the format xxxx-xxxx (counting the "-")
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool ValidateCode(string code)
        {
            if (code.Length == 11 && code.IndexOf("-") == 4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Show an text for what happened
        /// </summary>
        /// <param name="mex"></param>
        private void ShowMessage(string mex)
        {
            _message.gameObject.SetActive(true);
            _message.text = Localization.Get(mex);
        }

        private void HideMessage()
        {
            _message.gameObject.SetActive(false); 
            _message.text = string.Empty; 
        }

        private void SpinIcon()
        {
            _waitIcon.gameObject.SetActive(true);
        }

        private void StopIcon()
        {
            _waitIcon.gameObject.SetActive(false); 
        }

        private void Update()
        {
            if (_waitIcon.gameObject.GetActive())
            {
                _waitIcon.transform.Rotate(0, 0, -SpinSpeed * Time.deltaTime);
            }
        }
    }
}
