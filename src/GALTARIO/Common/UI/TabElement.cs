using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Common.UI
{
	/// <summary>
	/// A row of tab buttons, each opening its own panel: the button TabButtons[i] opens Tabs[i] and
	/// closes the others.
	/// </summary>
	public class TabElement : MonoBehaviour
	{
		public Button[] TabButtons = new Button[0];
		public GameObject[] Tabs = new GameObject[0];

		void Awake()
		{
			for (int i = 0; i < TabButtons.Length; i++)
			{
				int index = i;
				TabButtons[i].onClick.AddListener(() => OpenTab(index));
			}
		}

		/// <summary>
		/// The index of the tab whose panel is the given transform, or -1.
		/// </summary>
		public int GetTabIndex(Transform tab)
		{
			return Array.FindIndex(Tabs, t => t != null && t.transform == tab);
		}

		public void OpenTab(int index)
		{
			for (int i = 0; i < Tabs.Length; i++)
			{
				Tabs[i].SetActive(i == index);
			}
		}

		public void EnableTab(int index)
		{
			TabButtons[index].interactable = true;
		}

		public void DisableTab(int index)
		{
			TabButtons[index].interactable = false;
		}
	}
}
