/*
 * Pooled floating damage number. Trigger sets the text, the colour and a random mostly-upward
 * direction. Update then drifts the label along that direction while it faces the way the target
 * faces, and counts FadeAwayAfter down. When the count runs out, FadeAndScale shrinks and fades
 * the label over FadeTime and returns it to the pool. Refresh restores scale and alpha and stops a
 * running fade, so a reused label starts fresh.
 */
using UnityEngine;
using System.Collections;
using GALTARIO.Game.Pool;
using UnityEngine.UI;

public class Text3DDamageLabel: PoolableObject {
		[SerializeField]
		private float FadeAwayAfter = 0.8f;
		[SerializeField]
		private float FadeTime = 0.2f;
		[SerializeField]
		private float DiagonalDirection = 1;
		[SerializeField]
		private float StartSpeed = 4;

		[SerializeField]
		private Color NormalColor;

		[SerializeField]
		private Color CriticalColor;

		private Text _label;
		private CanvasGroup _group;
		private RectTransform _parentCanvas;
		private RectTransform _parentCanvasCrit;

		private Coroutine _routine = null;
		private float counter = 0;
		private Vector3 _dir;
		private float _speed;
		private bool _active = false;

		/// <summary>
		/// Gets or sets the target.
		/// </summary>
		/// <value>The target.</value>
		public Transform Target {
				get;
				set;
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake ()
		{
				// Awake needs an object tagged Canvas3DParent with children named Normal and
				// Critical; normal and critical labels are reparented under these two.
				_parentCanvas = GameObject.FindGameObjectWithTag ("Canvas3DParent").transform.FindChild ("Normal").rectTransform ();
				_parentCanvasCrit = GameObject.FindGameObjectWithTag ("Canvas3DParent").transform.FindChild ("Critical").rectTransform ();

				_group = GetComponentInChildren<CanvasGroup> ();

				_label = GetComponentInChildren<Text> ();
		}

		public void Trigger (float damage, bool isCritcal, Transform t = null)
		{
				// Target survives reuse because Refresh does not clear it. On the first trigger,
				// the given transform is used, or else the object tagged Player.
				if (Target == null) {
						if (t == null) {
								Target = GameObject.FindGameObjectWithTag ("Player").transform;
						} else {
								Target = t;
						}
				}

				_label.text = damage.ToString ();
				counter = FadeAwayAfter;
				_speed = StartSpeed;
				// The y component is fixed at 1 before normalizing. With DiagonalDirection 1 and a
				// roll of x = 1, z = 0, the direction becomes about (0.71, 0.71, 0), so the label
				// always rises while it drifts sideways.
				_dir = new Vector3 (Random.Range (-DiagonalDirection, DiagonalDirection), 
		                   1f, 
		                   Random.Range (-DiagonalDirection, DiagonalDirection)).normalized;

				if (isCritcal) {
						_label.color = CriticalColor;
						// A critical hit multiplies the group's current scale by 1.3 and goes
						// under the Critical canvas.
						_group.transform.localScale = _group.transform.localScale * 1.3f;
						_label.rectTransform.SetParent(_parentCanvasCrit, false);
				} else {
						_label.rectTransform.SetParent(_parentCanvas, false);
						_label.color = NormalColor;
				}

				_active = true;
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update ()
		{
				if (!_active || Target == null) {
						return;
				}
				// The label copies the target's forward direction rather than pointing at the
				// target.
				transform.rotation = Quaternion.LookRotation (Target.forward);
				transform.position += _dir * _speed * Time.deltaTime;

				// The _routine check means that the fade starts only once per trigger after the
				// countdown reaches zero.
				if (counter > 0) {
						counter -= Time.deltaTime;
				} else if (_routine == null) {
						_routine = StartCoroutine (FadeAndScale ());							
				}
		}

		private IEnumerator FadeAndScale ()
		{
				float elapsed = 0;
				Vector3 v = _label.transform.localScale;
				// Mathf.Lerp clamps its t value, so once elapsed reaches FadeTime, alpha and scale
				// are both exactly 0 and the loop ends. For example, with FadeTime 0.2 and elapsed
				// 0.1, both are 0.5.
				while (_group.alpha > 0f || _label.rectTransform.localScale.x > 0f) {
						elapsed += Time.deltaTime;
						_group.alpha = Mathf.Lerp (1f, 0f, elapsed / FadeTime);
						// This lerps from the current speed on every frame, so the drift slows
						// faster than in a straight line.
						_speed = Mathf.Lerp (_speed, 0, elapsed / FadeTime);
						float scale = Mathf.Lerp (1f, 0f, elapsed / FadeTime);
						v.Set (scale, scale, scale);
						_label.transform.localScale = v;
						yield return null;
				}
				_active = false;
				ReturnToPool ();
		}

		/// <summary>
		/// Refresh this instance.
		/// </summary>
		public override void Refresh ()
		{
				// This stops any fade still running, so a pooled label cannot return itself while
				// it is in use again.
				_active = false;
				_label.transform.localScale = Vector3.one;
				_group.alpha = 1f;
				if (_routine != null) {
						StopCoroutine (_routine);
				}
				_routine = null;
		}
}
