/*
 * Greys out an object while a model flag is false. On context set and on each change, the flag is
 * read as an ObscuredBool, negated and passed to ChangeMaterial, which adds or removes a
 * GrayscaleTexture; a locked premium mech or weapon also gets a yellow frame.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;

public class SmartLock : SmartComponent 
{
	GrayscaleTexture grayscale;

	protected override void OnSetContext()
	{	
		bool isLocked = !this._context.Get<ObscuredBool>(PropertyOfModel);
		ChangeMaterial(isLocked);
	}

	protected override void OnPropertyChange(ObservableProperty property) 
	{
		bool isLocked = !property.GetValue<ObscuredBool>();
		ChangeMaterial(isLocked);
	}

	public void ChangeMaterial(bool isLocked) 
	{
		if(isLocked) {
			// Repeated locked updates reuse the one stored GrayscaleTexture, which unlocking
			// destroys.
			if(grayscale == null)
				grayscale = this.gameObject.AddComponent<GrayscaleTexture>();
			if(IsPremium())
				grayscale.ChangeFrameColor(UnityEngine.Color.yellow);
		} else {
			GameObject.Destroy(grayscale);
			grayscale = null;
		}
	}

	private bool IsPremium() 
	{
		// Models other than MechModel and WeaponModel are never premium.
		if(this._context.RawModel is MechModel) {
			if(((MechModel)this._context.RawModel).IsPremium)
				return true;
		} else if(this._context.RawModel is WeaponModel) {
			if(((WeaponModel)this._context.RawModel).IsPremium)
				return true;
		}
		return false;
	}
};
