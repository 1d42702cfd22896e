/*
 * Controls a helper bar made of id-tagged widgets: a preset decides which widgets are shown,
 * ShowElement toggles one by id, and the shared graphics stay active only while at least one
 * widget is active. Awake fetches the PlayMakerFSM used by Show and applies defaultPreset. Show
 * sends SHOW or HIDE to that FSM and does nothing without one.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	public class UIHelperBarCtrl : BaseBehaviour
	{
		private PlayMakerFSM m_oFsm;
        public UIHelperBarElement[] elements;
        public UIHelperBarPreset defaultPreset;
        public GameObject[] graphics;

        void Awake()
        {
            m_oFsm = GetComponent<PlayMakerFSM>();
            if (m_oFsm == null)
            {
                Debug.LogError("FSM not found on HelperBar instance.");
            }
            ApplyPreset(defaultPreset);
        }

        public void ShowElement(string elementId, bool show)
        {
            // FirstOrDefault picks the first entry with a matching id, so when ids repeat only the
            // earliest entry is switched.
            var element = elements.FirstOrDefault(e => e.id == elementId);

            if (element == null)
            {
                Debug.LogError("Element with id [" + elementId + "] not found.");
                return;
            }
            if (element.widget == null)
            {
                Debug.LogError("Cannot Show() element with id [" + elementId + "]: widtget is null.");
                return;
            }
            element.widget.SetActive(show);
            CheckIfShowGraphics();
        }

        public void ApplyPreset(UIHelperBarPreset preset)
        {
            if (preset == null)
            {
                Debug.LogError("Preset is null, aborting.");
                return;
            }

            foreach (var element in elements)
            {
                if (element == null) {
                    Debug.LogError("Element is null, aborting.");
                    continue;
                }
                if (element.widget == null)
                {
                    Debug.LogError("Widget " + element.id + " is null, aborting.");
                    continue;
                }
                // Each element is shown exactly when its id appears in the preset; with ids A, B
                // and C and preset items A and C, A and C are shown and B hidden, and each call
                // also recounts the graphics.
                ShowElement(element.id, ElementIdIsInPreset(element.id, preset));
            }
        }


		public void Show(bool bShow)
		{
			if (m_oFsm) m_oFsm.SendEvent(bShow ? "SHOW" : "HIDE");
		}
                
        private bool ElementIdIsInPreset(string id, UIHelperBarPreset preset)
        {
            foreach (var presetItem in preset.presetItems)
            {
                if (id == presetItem.id)
                {
                    return true;
                }
            }
            return false;
        }

        private void CheckIfShowGraphics()
        {
            var enabledEleementsCount = 0;

            foreach (var element in elements)
            {
                // activeSelf reads the widget's own flag, so a widget under an inactive parent
                // still counts.
                if (element == null || element.widget == null || !element.widget.activeSelf) continue;
                enabledEleementsCount++;
            }

            foreach (var g in graphics)
            {
                // With zero active widgets, every graphic is hidden.
                g.SetActive(enabledEleementsCount > 0);
            }
        }

        [Serializable]
        public class UIHelperBarElement
        {
            public string id;
            public GameObject widget;
        }
	}
}
