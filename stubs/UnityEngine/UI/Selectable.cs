// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock: the interactable flag and the tint colours (kept, not drawn).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        /// <summary>
        /// Ignores enclosing CanvasGroups, unlike Unity, which also requires them to allow
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}
