/*
 * Base behaviour for screen templates, which pushes a data model to every SmartComponent beneath
 * it. OnWindowShow renders the first time the template is shown and goes through UpdateView on
 * later shows. UpdateView calls ResetTemplate and then Render. Protected helpers bind model
 * references, copy rect layout and clear child objects, and Localize refreshes every label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Game.Model;

namespace GALTARIO.Common.UI
{
	public class UITemplate : MonoBehaviour
	{
		/// <summary>
		/// Model fetched from Storage on Render; when unassigned, the base Render pushes no
		/// context.
		/// </summary>
		[SerializeField]
		private ID SpecificContext;

		/// <summary>
		/// Tracks whether OnWindowShow has done its first Render; ResetTemplate clears it.
		/// </summary>
		protected bool _rendered;

		public virtual void Render()
		{
			if (!SpecificContext.IsNullOrUnassinged())
				SetContext (Storage.GetModel (SpecificContext));
		}

		public virtual void UpdateView()
		{
			// ResetTemplate runs first so overrides can drop built state before Render rebuilds
			// it.
			ResetTemplate ();

			Render ();
		}

		public virtual void SetContext(IModel context)
		{
			// Without the includeInactive flag only active children are found, so inactive
			// SmartComponents keep their previous context.
			var components = GetComponentsInChildren<SmartComponent> ();
			for (int i = 0; i < components.Length; i++)
				components [i].SetContextModel (context);
		}

		public virtual void SetMultiContext(IModel[] context)
		{
		}

		public virtual void OnWindowShow()
		{
			if (!_rendered)
			{
				Render ();
				_rendered = true;
			}
			else
				UpdateView ();
		}

		protected void SetModelReference(ID refmodel, string refProperty)
		{
			SetModelReference (this, refmodel, refProperty);
		}

		/// <summary>
		/// Sets the model type only; each component keeps its property.
		/// </summary>
		protected void SetModelReference(UITemplate tmp, ID refmodel)
		{
			var components = tmp.GetComponentsInChildren<SmartComponent> ();
			for (int i = 0; i < components.Length; i++)
				components [i].ReferenceModel = refmodel;
		}

		protected void SetModelReference(UITemplate tmp, ID refmodel, string refProperty)
		{
			var components = tmp.GetComponentsInChildren<SmartComponent> ();
			for (int i = 0; i < components.Length; i++)
			{
				components [i].ReferenceModel = refmodel;
				components [i].PropertyOfModel = refProperty;
			}
		}

		protected void KillChildren(Transform t)
		{
			if (t.childCount == 0)
				return;

			var children = new List<GameObject>();
			// Children are gathered into a list first so the immediate destroys do not change the
			// transform's child list while it is being enumerated.
			foreach(Transform child in t)
				children.Add(child.gameObject);

			children.ForEach(child => {
				UnityEngine.Object.DestroyImmediate(child);
			});
		}

		public void Localize()
		{
			// Passing true also finds inactive labels, so hidden parts are localized before they
			// appear.
			var labels = GetComponentsInChildren<SmartLabel> (true);
			for (int i = 0; i < labels.Length; i++)
				labels [i].LocalizeLabel ();
		}

		protected void SetSameProportion(RectTransform t, RectTransform sample, bool destroySample = false)
		{
            t.anchorMax = sample.anchorMax;
			t.anchorMin = sample.anchorMin;
			t.offsetMax = sample.offsetMax;
			t.offsetMin = sample.offsetMin;
			t.anchoredPosition = sample.anchoredPosition;

			// Destroy is deferred to the end of the frame, after the sample's values have been
			// copied.
			if (destroySample)
				UnityEngine.Object.Destroy (sample.gameObject);
		}

		public virtual void ResetTemplate()
		{
			_rendered = false;
		}
	}
}
