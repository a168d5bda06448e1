/*
 * Greys out a UI subtree while the component exists. Awake gives every child Image the
 * UI/Grayscale material, tints every child Text with SpriteColor and tints this object's own Image
 * with FrameColor; OnDestroy puts the look back through Recolor.
 */
using System.CodeDom;
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Common.Unity
{
    public class GrayscaleTexture : MonoBehaviour
    {
        private Material _originalMaterial = null;
        private Material _greyMaterial;
        private Color _originalColor;
        private UnityEngine.UI.Image _thisImage = null;
        private UnityEngine.UI.Image[] _images = null;
        private UnityEngine.UI.Text[] _labels = null;

        public Color FrameColor = Color.gray;
        public Color SpriteColor = Color.grey;

        void Awake()
        {
             _greyMaterial = ResourceLoader.Load<Material>("UI/Grayscale");
            this._labels = GetComponentsInChildren<UnityEngine.UI.Text>();
            this._images = GetComponentsInChildren<UnityEngine.UI.Image>();
            this._thisImage = GetComponent<UnityEngine.UI.Image>();

            if (_thisImage != null)
                _originalColor = _thisImage.color;

            // Only the first Image's material is remembered, and Recolor hands that one material
            // back to every Image.
            if (_images != null && _images.Length > 0)
                _originalMaterial = _images[0].material;

            ToGrayScale();
        }

        void OnDestroy()
        {
            Recolor();
        }

        /// <summary>
        /// Changes only this object's Image tint; child Images keep the grey material.
        /// </summary>
        public void ChangeFrameColor(Color color) {
            FrameColor = color;
            if (_thisImage != null) {
                _thisImage.color = color;
            }
        }

        private void ToGrayScale()
        {
            for (int i = 0; i < this._labels.Length; i++)
            {
                _labels[i].color = SpriteColor;
                
            }

            for (int i = 0; i < this._images.Length; i++)
            {
                _images[i].material = _greyMaterial;
            }

            if (_thisImage != null)
                _thisImage.color = FrameColor;
        }

        private void Recolor()
        {
            // Labels return to white, not to the colors they had before Awake.
            for (int i = 0; i < this._labels.Length; i++)
            {
                _labels[i].color = Color.white;
            }


            for (int i = 0; i < this._images.Length; i++)
            {
                _images[i].material = _originalMaterial;
            }

            // _originalColor was read in Awake before ToGrayScale tinted the frame, so this
            // restores the pre-grey tint, not a color set later through ChangeFrameColor.
            if (_thisImage != null)
                _thisImage.color = _originalColor;
        }
    }
}
