/*
 * Binds a row to a model property: the stat label shows it, and each change of that same property
 * writes "(+value)" into the bonus text, so a change to 5 shows "(+5)". Render must run first,
 * since it finds both child components.
 */
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;

namespace GALTARIO.Game.UI.Template
{
	public class StatisticRow : UITemplate
	{
		SmartLabel _stat;
		Text _bonusStat;
		SmartModel _model;

		public override void SetContext(IModel context) 
		{
			this._stat.SetContextModel(context);
			// Drops the old model's subscription when the row is given a new context.
			if (this._model != null) {
				this._model.Off(this._stat.PropertyOfModel, this.OnStatChange);
			}

			this._model = SmartModel.ToSmartModel(context);
			this._model.OnChange(this._stat.PropertyOfModel, this.OnStatChange);
		}

		void OnDestroy()
		{
			if (this._model != null) {
				this._model.Off(this._stat.PropertyOfModel, this.OnStatChange);
			}
		}

		public override void Render()
		{
			this._stat = this.transform.FindChild("StatValue").GetComponent<SmartLabel>();
			this._bonusStat = this.transform.FindChild("StatBonus").GetComponent<Text>();
			base.Render();
		}

		void OnStatChange(ObservableProperty property) 
		{
			string value = property.Value.ToString();
			this._bonusStat.text = "(+" + value + ")";
		}
	}
}
