/*
 * Shows a set of skills as side buttons beside a details panel and a use button. SetMultiContext
 * builds one button per skill. Clicking a button previews that skill through OnSkillClick, and the
 * use button then calls OnSkillUse, which highlights the skill with SetSelectedSkill and notifies
 * listeners added through AddSkillSelectListener. _currentSkill is the in-use index shared by all
 * three. Render must run first, since it finds the panel, the button and the button container. A
 * language change rebuilds the list while keeping the listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Audio;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Game.Model;
using GALTARIO.Game.UI.Template;

public class SkillTab : UITemplate
{
	public UITemplate ButtonPrefab;
	public Sprite SpriteSelected;
	public UITemplate SkillDetailsPanel;
	public Button UseSkillButton;

	private Transform _skillButtons;
	/// <summary>
	/// Sprite the in-use button had before SpriteSelected replaced it, restored when another skill
	/// takes over.
	/// </summary>
	private Sprite _previousSprite;
	private Action<SkillModel> _onSkillSelect;
	private SkillModel[] _skills;
	/// <summary>
	/// Index of the skill in use, which is also its button's child index because buttons are
	/// parented in array order.
	/// </summary>
	private int _currentSkill;

	public Color ColorInUse = Color.red;

	private readonly string UseToken = "detail.tab.skills.use";
	private readonly string LockToken = "detail.tab.skills.locked";

	public override void Render()
	{
		if (this.SkillDetailsPanel == null) {
			this.SkillDetailsPanel = this.transform.FindChild("SkillDetails").GetComponent<UITemplate>();
		}

		if (this.UseSkillButton == null) {
			this.UseSkillButton = this.transform.FindChild("SkillDetails/UseButton").GetComponent<Button>();
		}

		this._skillButtons = this.transform.FindChild("SideButtons");
		this.KillChildren(this._skillButtons);
		this._rendered = true;

		// Removing before adding keeps one subscription however often Render runs.
		UIRoot.OnLanguageChange -= this.ForceUpdateView;
		UIRoot.OnLanguageChange += this.ForceUpdateView;
	}

	// The language event is static, so a destroyed tab has to leave it.
	private void OnDestroy()
	{
		UIRoot.OnLanguageChange -= this.ForceUpdateView;
	}

	private void ForceUpdateView()
	{
		if (this._skills != null) {
			// SetMultiContext clears the select listeners, so they are saved here and put back
			// after the rebuild.
			Action<SkillModel> listeners = this._onSkillSelect;
			this.SetMultiContext(this._skills);
			this._onSkillSelect = listeners;
			SmartLabel[] labels = this.SkillDetailsPanel.GetComponentsInChildren<SmartLabel>(true);
			for(int i = 0; i < labels.Length; i++) {
				labels[i].LocalizeLabel();
			}
		}
	}

	public override void UpdateView()
	{
	}

	public override void OnWindowShow()
	{

	}

	public override void SetContext(IModel context)
	{

	}

	public override void SetMultiContext(IModel[] context)
	{
		if (context == null)
			return;

		this._skills = (SkillModel[])context;
		this._currentSkill = 0;
		this.KillChildren(this._skillButtons);

		this._onSkillSelect = null;

		for (int i = 0; i < this._skills.Length; i++) {
			// Each lambda needs its own copy; capturing i would make every button pass the final
			// value, which equals the array length.
			int value = i;
			var skillButton = Instantiate(this.ButtonPrefab) as UITemplate;
			skillButton.name = "button_" + this._skills[i].Id;
			this.SetModelReference(skillButton, ID.Models.Skill);
			skillButton.SetContext(this._skills[i]);
			skillButton.GetComponent<Button>().onClick.AddListener(() => {
				this.OnSkillClick(value);
			});
			skillButton.transform.SetParent(this._skillButtons, false);
		}

		// With _currentSkill at 0, OnSkillClick(0) previews the first skill with the use button
		// disabled, and SetSelectedSkill then marks it as in use.
		this.OnSkillClick(this._currentSkill);
		this.SetSelectedSkill(this._skills[this._currentSkill]);
	}

	public void SetSelectedSkill(SkillModel skill)
	{
		var index = Array.IndexOf(this._skills, skill);
		this.SkillDetailsPanel.SetContext(skill);
		var prevSkillImage = this._skillButtons.GetChild(this._currentSkill).GetComponent<Image>();
		var newSkillImage = this._skillButtons.GetChild(index).GetComponent<Image>();

		prevSkillImage.color = prevSkillImage.GetComponent<Button>().colors.normalColor;
		newSkillImage.color = this.ColorInUse;

		if (this._previousSprite != null) {
			prevSkillImage.sprite = this._previousSprite;
		}

		this._previousSprite = newSkillImage.sprite;
		newSkillImage.sprite = this.SpriteSelected;
		this._currentSkill = index;
		// The selected skill is already in use; OnSkillClick on another skill enables the button
		// again.
		this.UseSkillButton.interactable = false;
	}

	public void AddSkillSelectListener(Action<SkillModel> cb)
	{
		this._onSkillSelect += cb;
	}

	public void RemoveSkillSelectListener(Action<SkillModel> cb)
	{
		this._onSkillSelect -= cb;
	}

	public void LockUseButtons()
	{
		this.UseSkillButton.interactable = false;
		this.UseSkillButton.enabled = false;

		var labels = this.UseSkillButton.GetComponentsInChildren<SmartLabel>(true);

		if (labels != null) {
			labels[0].LocalizeLabel(LockToken);
		}

		this.UseSkillButton.onClick.RemoveAllListeners();
	}

	public void UnlockUseButtons()
	{
		this.UseSkillButton.interactable = true;
		this.UseSkillButton.enabled = true;

		var labels = this.UseSkillButton.GetComponentsInChildren<SmartLabel>(true);

		if (labels != null) {
			labels[0].LocalizeLabel(UseToken);
		}

		// Clearing first keeps one use handler and one beep however often the tab is unlocked.
		this.UseSkillButton.onClick.RemoveAllListeners();
		// Reads _currentSkill at click time, so it re-applies the in-use skill rather than a
		// previewed one.
		this.UseSkillButton.onClick.AddListener(() => {
			this.OnSkillUse(this._currentSkill);
		});

		this.UseSkillButton.onClick.AddListener(AudioManager.PlayAudioBeep);
	}

	private void OnSkillClick(int index)
	{
		this.SkillDetailsPanel.SetContext(this._skills[index]);

		// Example: with skill 0 in use, clicking skill 2 enables the button with a handler for
		// index 2; clicking skill 0 disables it.
		if (index != this._currentSkill) {
			this.UseSkillButton.interactable = true;
			this.UseSkillButton.onClick.RemoveAllListeners();
			this.UseSkillButton.onClick.AddListener(() => {
				this.OnSkillUse(index);
			});
			this.UseSkillButton.onClick.AddListener(AudioManager.PlayAudioBeep);
		} else {
			this.UseSkillButton.interactable = false;
		}
	}

	private void OnSkillUse(int index)
	{
		// The selection is updated before listeners run, so they see the new _currentSkill.
		this.SetSelectedSkill(this._skills[index]);

		if (this._onSkillSelect != null) {
			this._onSkillSelect(this._skills[index]);
		}
	}
};
