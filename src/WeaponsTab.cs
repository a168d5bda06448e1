/*
 * Fills a scroll list with one button per weapon the given mech can use, skipping IDs with no
 * stored weapon and redeemable weapons not owned, and binds the title to the mech. If the mech is
 * not owned, every button is disabled and greyed, which EnableContent undoes. Render must run
 * first, since it finds the title and the list.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;

public class WeaponsTab : UITemplate
{
	public UITemplate ButtonPrefab;
	public Transform ScrollContent;
	public SmartComponent Title;

	public override void Render()
	{
		if(this.Title == null) {
			this.Title = this.transform.FindChild("TabTitle").GetComponent<SmartComponent>();
		}

		if(this.ScrollContent == null) {
			this.ScrollContent = this.transform.FindChild("ScrollList_V/Content");
		}

		this.KillChildren(this.ScrollContent);
		this._rendered = true;
	}

	public override void UpdateView()
	{

	}

	public override void SetMultiContext(IModel[] context)
	{
	
	}

	public override void SetContext(IModel context)
	{
		this.Title.SetContextModel(context);
		// The context must be a MechModel; the cast throws otherwise.
		MechModel mech = (MechModel)context;
		WeaponModel weapon = null;
		this.KillChildren(this.ScrollContent);

		for (int i = 0; i < mech.CompatibleWeaponIds.Length; i++) {
			weapon = Storage.GetWeapon(mech.CompatibleWeaponIds[i]);
			if (weapon != null) {
				ObscuredPersistentWeaponInfo info = (ObscuredPersistentWeaponInfo)weapon.GetInfo();

				// A redeemable weapon shows only once owned; a non-redeemable one shows either
				// way.
				if((bool)weapon.IsRedeemable == true && (bool)info.IsOwned == false) {
					continue;
				}

				UITemplate weaponButton = Instantiate(this.ButtonPrefab) as UITemplate;

				weaponButton.SetContext(weapon);
				weaponButton.transform.SetParent(this.ScrollContent, false);
			}
		}

		// Runs after the list is built, so every new button is disabled.
		if((bool)mech.GetInfo().IsOwned == false) {
			Debug.Log("Disable weapons on mech " + (string)mech.MechName);
			this.DisableContent();
		}
	}

	public void DisableContent()
	{
		for(int i = 0; i < this.ScrollContent.childCount; i ++) {
			this.ScrollContent.GetChild(i).GetComponent<Button>().enabled = false;
			this.ScrollContent.GetChild(i).gameObject.AddComponent<GrayscaleTexture>();
		}
	}

	public void EnableContent()
	{
		for(int i = 0; i < this.ScrollContent.childCount; i ++) {
			this.ScrollContent.GetChild(i).GetComponent<Button>().enabled = true;
			GameObject.Destroy(this.ScrollContent.GetChild(i).GetComponent<GrayscaleTexture>());
		}
	}
};
