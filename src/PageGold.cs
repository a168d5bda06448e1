using CodeStage.AntiCheat.ObscuredTypes;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;



/// <summary>
/// Runs the gold store page: every SmartButton under it starts a purchase of its product, and
/// results from the store service either credit the wallet or show an error. Render collects the
/// buttons, hooks the store callbacks and registers click listeners, and ResetTemplate removes
/// those listeners. Two flags gate purchases: the store must be available and no earlier purchase
/// may still be in progress.
/// </summary>
public class PageGold : UITemplate
{

    private SmartButton[] _buttons;
    private bool _storeAvailable;
    private bool _purchaseBegan;
    private ModalWindow _modal;

    public string StoreErrorTitle;
    public string StoreErrorMex;
    public string StoreProcessTitle;
    public string StoreProcessMex;
    public string StoreSuccessMexTitle;
    public string StoreSuccessMex;

    public override void Render()
    {
        // Passing true includes inactive buttons, so hidden products are hooked too.
        _buttons = GetComponentsInChildren<SmartButton>(true);
        SetupStore();

        for (int i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].RegisterClickListener(MakePurchase);
        }
    }

    public override void SetContext(IModel context)
    {
    }

    public override void SetMultiContext(IModel[] context)
    {
    }

    public override void UpdateView()
    {
    }

    public override void ResetTemplate()
    {
        for (int i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].UnregisterClickListener(MakePurchase);
        }
    }

    /// <summary>
    /// Buy one of the available products
    /// </summary>
    /// <param name="model"></param>
    private void MakePurchase(IModel model)
    {
        // Each button's model is expected to be a ProductModel; the cast runs before the
        // availability check.
        ProductModel product = (ProductModel) model;
        if (!_storeAvailable)
        {
            WindowManager.Instance.ShowModal(StoreErrorTitle, StoreErrorMex);
            return;
        }

        // A purchase in progress blocks new ones. The flag clears only in OnPurchaseSuccess or
        // OnError, and the modal's interaction stays disabled in the meantime.
        if (!_purchaseBegan)
        {
            _purchaseBegan = true;
            WindowManager.Instance.ShowModal(StoreProcessTitle, StoreProcessMex).DisableInteractable();
            ServiceLocator.Store.PurchaseProduct(product);
        }
    }

    /// <summary>
    /// Configure store receipt on error or success
    /// </summary>
    private void SetupStore()
    {
        // With no running store service, nothing is registered and any purchase shows the error
        // modal.
        if (ServiceLocator.Store == null || !ServiceLocator.Store.IsRunning)
        {
            _storeAvailable = false;
            return;
        }

        // Callbacks are registered only when the store reports active; until then _storeAvailable
        // keeps its earlier value.
        ServiceLocator.Store.RegisterRunStateListener(((active) =>
        {
            if (active)
            {
                _storeAvailable = true;
                ServiceLocator.Store.RegisterStoreError(OnError);
                ServiceLocator.Store.RegisterPurchaseError(OnError);
                ServiceLocator.Store.RegisterPurchaseSuccess(OnPurchaseSuccess);
            }
            else
            {
                _storeAvailable = false;
            }
        }));
    }


    /// <summary>
    /// Update local player data about something was bought
    /// </summary>
    /// <param name="product"></param>
    private void OnPurchaseSuccess(ProductModel product)
    {
        //update local data
        if (product.Id == ID.Products.Gold100)
        {
            ObscuredPersistentWalletInfo wallet = Storage.Wallet.GetInfo();
            wallet.GOLD = wallet.GOLD + 100;
        }

        if (product.Id == ID.Products.Gold600)
        {
            ObscuredPersistentWalletInfo wallet = Storage.Wallet.GetInfo();
            wallet.GOLD = wallet.GOLD + 600;
        }

        else if (product.Id == ID.Products.Gold1300)
        {
            ObscuredPersistentWalletInfo wallet = Storage.Wallet.GetInfo();
            wallet.GOLD = wallet.GOLD + 1300;
        }

        else if (product.Id == ID.Products.Gold2800)
        {
            ObscuredPersistentWalletInfo wallet = Storage.Wallet.GetInfo();
            wallet.GOLD = wallet.GOLD + 2800;
        }

        if (product.Id == ID.Products.Gold7500)
        {
            ObscuredPersistentWalletInfo wallet = Storage.Wallet.GetInfo();
            wallet.GOLD = wallet.GOLD + 7500;
        }


        // The wallet is changed through its info object, so listeners are notified by force and
        // the game is saved before the success message appears.
        _purchaseBegan = false;
        SmartModel.ToSmartModel(Storage.Wallet).ForceNotifyAll();
        Storage.SaveGame();
        WindowManager.Instance.ShowModal("menu.store.mex.successtitle", Localization.Format("menu.store.mex.success", product.ProductName));
    }

    /// <summary>
    /// Show error when something goes wrong
    /// </summary>
    /// <param name="errCode"></param>
    /// <param name="errMex"></param>
    private void OnError(int errCode, string errMex)
    {
        // Clearing the flag here lets the player retry after a store or purchase error.
        _purchaseBegan = false;
        WindowManager.Instance.ShowModal("menu.store.mex.errortitle", Localization.Format("menu.store.mex.errordetail", errCode));
    }
}
