/*
 * Keeps the screen history as a stack of Window components under this object. Showing a full
 * screen hides the current top and pushes the new one, while showing a modal only disables input
 * on the top; going back pops the top and reopens the one below. At Start every child that has
 * children of its own is registered by its WindowId and hidden, and then the first or initial
 * window is shown. A single modal instance is reused while its mode stays the same and is rebuilt
 * from a resource otherwise. Each change of current window is published through TypeConnector, and
 * every opened window's buttons get the click sound.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using UnityEngine;
using GALTARIO.Common.Audio;
using UnityEngine.UI;

namespace GALTARIO.Common.UI.Window
{
	public class WindowManager : UnitySingleton<WindowManager>, ITopic
	{
		public GameObject FirstWindow;
		public GameObject InitialWindow;
		private Transform _windowHolder;
		private AudioSource _audioSource;
		/// <summary>
		/// The one popup instance; replaced whenever a different mode is requested.
		/// </summary>
		ModalWindow _modal;
		Window _currentWindow;
		/// <summary>
		/// Navigation history; the top is the window in front, and a modal sits above the screen it
		/// covers.
		/// </summary>
		Stack<Window> _windowStack = new Stack<Window>();
		/// <summary>
		/// Windows registered at Start, keyed by WindowId as an int, for the ID overloads of
		/// ShowWindow.
		/// </summary>
		private Dictionary<int, Window> _allWindows = new Dictionary<int, Window>();
		private Window _initialWindow;

		//DEBUG
		public Window[] DebugWnd;

		protected override void Awake()
		{
			base.Awake ();
			_windowHolder = gameObject.transform;
			// Resolved in Awake so Start and GoToInitialScreen can use it; a Window component is
			// added if the object has none.
			if (InitialWindow != null)
				_initialWindow = getWindowInObject (InitialWindow);
		}

		protected override void Start()
		{
			base.Start ();

			List<Window> lastSiblings = new List<Window> ();
			for (int i = 0; i < _windowHolder.childCount; i++)
			{
				GameObject go = _windowHolder.GetChild (i).gameObject;
				// Only children that have children of their own count as windows; empty children
				// are skipped.
				if (go.transform.childCount != 0)
				{
					Window wnd = getWindowInObject (go);
					lastSiblings.Add(wnd);
					// Dictionary.Add throws on a duplicate key, so WindowIds must be unique among
					// these children.
					_allWindows.Add (wnd.WindowId.ToInt (), wnd);
					wnd.Hide ();
				}
			}
			// Moving each window to the front in turn leaves them in reverse order ahead of all
			// other children, so non-window children draw on top.
			for (int i = 0; i < lastSiblings.Count; i++)
				lastSiblings [i].gameObject.transform.SetAsFirstSibling ();

			// FirstWindow takes priority over InitialWindow; with neither set nothing is shown.
			if (FirstWindow != null)
				ShowWindow (FirstWindow);
			else if (_initialWindow != null)
				ShowWindow (_initialWindow);
		}

		protected override void OnEnable()
		{
			base.OnEnable ();
			// Paired with the unregister in OnDisable, so the topic is registered only while this
			// manager is enabled.
			TypeConnector<WindowManager>.Instance.RegisterTopic (this);
		}

		protected override void OnDisable()
		{
			TypeConnector<WindowManager>.Instance.UnregisterTopic (this);
			base.OnDisable ();
		}

		void notifyWindowChanged(Window window)
		{
			TypeConnector<WindowManager>.Instance.NotifyTopicChanged (this, window);
		}

		public ModalWindow ShowModal(string title, string content)
		{
			return ShowModal (ModalWindowMode.OK, title, content, null, null);
		}

		public ModalTooltipWindow ShowTooltip(string content)
		{
			// The cast requires the tooltip resource to hold a ModalTooltipWindow, otherwise it
			// throws InvalidCastException.
			return (ModalTooltipWindow)ShowModal (ModalWindowMode.TOOLTIP, string.Empty, content, null, null);
		}

		public ModalWindow ShowModal(string title, string content, Action okClickHandler)
		{
			return ShowModal (ModalWindowMode.OK, title, content, okClickHandler, null);
		}

		public ModalWindow ShowModal(ModalWindowMode mode, string title, string content, Action clickHandler)
		{
			// CANCEL puts the handler in the cancel slot, OK_CANCEL gives cancel an empty action
			// so it is non-null, and other modes use the handler as the OK action.
			if (mode == ModalWindowMode.CANCEL)
				return ShowModal (mode, title, content, null, clickHandler);

			if (mode == ModalWindowMode.OK_CANCEL)
				return ShowModal (mode, title, content, clickHandler, () => {});

			return ShowModal (mode, title, content, clickHandler, null);
		}

		/// <summary>
		/// Specifically shows share model window. This window can only be of type ShareModalWindow.
		/// Sure, you could do this by casting the return value of ShowModal(). But this is cleaner,
		/// easier to maintain, and discourages yetis from breaking it in the future (hopefully!) :D :D :D.
		/// </summary>
		/// <returns>The share modal window.</returns>
		public ShareModalWindow ShowShareModal(string title, string content, ShareModalWindow.PostData data, Action cancelClickHandler = null)
		{
			// A modal of any other mode is destroyed so the share prefab replaces it.
			if (_modal != null && _modal.Mode != ModalWindowMode.SHARE)
			{
				Destroy (_modal.gameObject);
				_modal = null;
			}

			if (_modal == null)
			{
				_modal = Instantiate (ResourceLoader.Load<ShareModalWindow> ("UI/ShareModalWindow")) as ShareModalWindow;
				_modal.transform.SetParent (_windowHolder, false);
			}
			else
			{
				// Closing pops the open modal from the stack before it is shown again with new
				// data.
				if (_modal.IsOpen)
					CloseWindow (_modal);
			}

			// A null cancel handler becomes an empty action, so Init always receives one.
			cancelClickHandler = cancelClickHandler ?? (() => {});

			var shareModal = (ShareModalWindow)_modal;
			shareModal.Init (title, content, data, cancelClickHandler);

			ShowWindow (_modal);

			return shareModal;
		}

		public ModalWindow ShowModal(ModalWindowMode mode, string title, string content, Action okClickHandler, Action cancelClickHandler)
		{
			// The prefab depends on the mode, so a mode change forces a fresh instance.
			if (_modal != null && _modal.Mode != mode)
			{
				Destroy (_modal.gameObject);
				_modal = null;
			}

			if (_modal == null)
			{
				switch (mode)
				{
				case ModalWindowMode.OK:
					_modal = Instantiate (ResourceLoader.Load<ModalWindow> ("UI/ModalWindow")) as ModalWindow;
					 // Handlers are dropped only for a fresh instance; a reused modal of the same
					 // mode receives both handlers as passed.
					 cancelClickHandler = null;
					break;
				case ModalWindowMode.CANCEL:
					_modal = Instantiate (ResourceLoader.Load<ModalWindow> ("UI/ModalWindow")) as ModalWindow;
					 okClickHandler = null;
					break;
				case ModalWindowMode.OK_CANCEL:
					_modal = Instantiate (ResourceLoader.Load<ModalWindow> ("UI/ModalWindow")) as ModalWindow;
					break;
				case ModalWindowMode.TOOLTIP:
					_modal = Instantiate (ResourceLoader.Load<ModalWindow> ("UI/ModalTooltipWindow")) as ModalWindow;
					break;
                    case ModalWindowMode.AD:
                        _modal = Instantiate(ResourceLoader.Load<ModalWindow>("UI/AdModalWindow")) as ModalWindow;
                        break;
                        default:
                        // Returns null; any previous modal of another mode has already been
                        // destroyed above.
                        Debug.LogError ("ShowModal: " + mode + " mode not supported");
                        return null;
				}
				_modal.transform.SetParent (_windowHolder, false);
			}
			else
			{
				// Closing pops the open modal so it is pushed again on top when shown.
				if (_modal.IsOpen)
					CloseWindow (_modal);
			}

			_modal.Init (mode, title, content, okClickHandler, cancelClickHandler);

			ShowWindow (_modal);
			return _modal;
		}

		#region Show/Close Window
		public Window CurrentWindow{ get { return _currentWindow; } }

		/// <summary>
		/// Shows the window.
		/// </summary>
		/// <returns>The window.</returns>
		public Window ShowWindow(GameObject window)
		{
			return ShowWindow (getWindowInObject (window));
		}

		public Window ShowWindow(Window window)
		{
			doShowWindow (window);
			return window;
		}

		public Window ShowWindow(ID id)
		{
			Window wnd;
			// Only windows registered at Start can be shown by ID; an unknown ID returns null.
			if (_allWindows.TryGetValue ((int) id, out wnd))
			{
				doShowWindow (wnd);
				return wnd;
			}
			return null;
		}

		/// <summary>
		/// Shows the window with context.
		/// </summary>
		/// <returns>The window with context.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="context">Context.</param>
		public Window ShowWindowWithContext(ID id, IModel context)
		{
			Window wnd;
			if (_allWindows.TryGetValue ((int) id, out wnd))
			{
				doShowWindow (wnd, context);
				return wnd;
			}
			return null;
		}

		public Window ShowWindowWithContext(ID id, IModel[] context)
		{
			Window wnd;
			if (_allWindows.TryGetValue ((int) id, out wnd))
			{
				doShowWindow (wnd, null, context);
				return wnd;
			}
			return null;
		}
		/// <summary>
		/// Closes the window.
		/// </summary>
		/// <param name="window">Window.</param>
		public void CloseWindow(GameObject window)
		{
			CloseWindow (getWindowInObject (window));
		}

		public void GoBack()
		{
			doGoBack ();
		}

		public void GoBackWithContext(IModel context)
		{
			doGoBack (context);
		}

		public void GoBackWithContext(IModel[] context)
		{
			doGoBack (null, context);
		}

		public void GoToInitialScreen()
		{
			// Closing pops the stack down to and including the initial window, or empties it if
			// that window is absent, and openWindow then pushes it back as the only entry.
			CloseWindow (_initialWindow);
            openWindow(_initialWindow);
		}
        #endregion

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="window">The window to close</param>
        public void CloseWindow(Window window)
		{
			Window toClose = null;
			// A modal is taken to be on top, so one pop removes it; the screen below was only made
			// non-interactive, so it is re-enabled rather than reopened.
			if (window.IsModal)
			{
				popWindow ();
				hideWindow (window);

                // Destroyed windows compare equal to null in Unity and are dropped before peeking.
                ClearStack();
                if (_windowStack.Count > 0)
                {
                    Window w = _windowStack.Peek();
                    w.EnableInteractable();
                }
            }
			else
			{
				// Pops and hides every window above the target and the target itself; if the
				// target is not on the stack, the whole stack is emptied.
				while (_windowStack.Count > 0 && toClose != window)
				{
					toClose = popWindow ();
					hideWindow (toClose);
				}
			}
		}

		#region History
		public string[] GetBreadcrumbs()
		{
			// ToArray lists the top first, so reading from the end yields titles oldest first; for
			// example, stack Home, Shop, Item gives Home, Shop, Item.
			Window[] allWindows = _windowStack.ToArray ();
			string[] ret = new string[allWindows.Length];
			for (int i = 0; i < allWindows.Length; i++)
				ret [i] = Localization.Get (allWindows [allWindows.Length - 1 - i].WindowTitle);
			return ret;
		}
		#endregion

		#region Implementation
		private void doGoBack(IModel context = null, IModel[] multicontext = null)
		{
			// The bottom window is never popped, so going back from the only screen does nothing.
			if(_windowStack.Count > 1)
			{
				Window current = popWindow ();
				Window last = topMostWindow ();
				if (current != null)
					hideWindow (current);
				if (last != null)
					openWindow (last, context, multicontext);
			}
		}

		private void openWindow(Window window, IModel context = null, IModel[] multicontext = null)
		{

			// Pushes only when the window is not already on top, so reopening the top screen
			// leaves the history unchanged.
			if(_windowStack.Count == 0 || topMostWindow () != window)
			{
				pushWindow (window);
			}

			if(!window.IsOpen)
			{
				// A window that is not the last child is moved to the index of its stack depth;
				// for example, the third entry becomes sibling 2.
				if(window.gameObject.transform.GetSiblingIndex() != _windowHolder.childCount - 1)
					window.gameObject.transform.SetSiblingIndex (_windowStack.Count - 1);


				if(context != null)
					window.ShowWithContext(context);
				else if(multicontext != null)
					window.ShowWithContext(multicontext);
				else
					window.Show();
			}

			if (!window.IsInteractable)
				window.EnableInteractable ();

			// Subscribers are notified only when the current window actually changes.
			if (_currentWindow != window)
			{
				_currentWindow = window;
				notifyWindowChanged (window);
			}

			SetButtonBeep (window);
		}

		private void doShowWindow(Window window, IModel context = null, IModel[] multi = null)
		{
			if (window == null)
				return;
			
			Window top = topMostWindow ();
			// A modal keeps the screen below visible but non-interactive; a full screen hides it,
			// and it stays on the stack for GoBack.
			if (top != null && window != top)
			{
				if (window.IsModal)
					top.DisableInteractable ();
				else
					hideWindow (top);
			}

			openWindow (window, context, multi);
		}

		private void hideWindow(Window window)
		{
			if(window != null && window.IsOpen)
				window.Hide ();
			// Clearing the current window makes the next openWindow notify subscribers even for
			// the same window.
			if (_currentWindow == window)
				_currentWindow = null;
		}

		private void pushWindow(Window window)
		{
			// Stops the same window from being pushed twice in a row.
			if(_windowStack.Count == 0 || _windowStack.Peek() != window)
			{
				_windowStack.Push (window);
                // Mirrors the stack into the public debug array after each change, top first.
                DebugWnd = _windowStack.ToArray();
            }
		}

		private Window popWindow()
		{
			if(_windowStack.Count > 0)
            {
                Window wnd = _windowStack.Pop();
                DebugWnd = _windowStack.ToArray();
                return wnd;
            }
			return null;
		}

		private Window topMostWindow()
		{
			if(_windowStack.Count > 0)
            {
                Window wnd = _windowStack.Peek();
                DebugWnd = _windowStack.ToArray();
                return wnd;
            }
			return null;
		}

		Window getWindowInObject(GameObject gameObject)
		{
			Window window = gameObject.GetComponent<Window> ();
			// Objects without a Window get one added, so any GameObject can be shown.
			if (window == null)
				window = gameObject.AddComponent<Window> ();
			return window;
		}

		void SetButtonBeep(Window window)
		{
			var buttons = window.GetComponentsInChildren<Button> (true);
			for (int i = 0; i < buttons.Length; i++)
			{
				// Removing before adding keeps one beep listener per button across repeated opens,
				// including on inactive buttons.
				buttons [i].onClick.RemoveListener (AudioManager.PlayAudioBeep);
				buttons [i].onClick.AddListener (AudioManager.PlayAudioBeep);
			}
		}

        private void ClearStack()
        {
            while (_windowStack.Count > 0 && _windowStack.Peek() == null)
            {
                _windowStack.Pop();
            }
        }
        #endregion
    }
}
