/*
 * Builds a localized header from a format string and three localized parts, with the middle part
 * coloured and enlarged.
 */
using Localization;
using UnityEngine;

namespace SeldeTra.ForHireApp
{
    [RequireComponent(typeof(TMPro.TMP_Text))]
    public class SwordSelectLocalizeHeader : MonoBehaviour
    {
        private TMPro.TMP_Text _text;

        [Zenject.Inject]
        private Localizer _localizer;

        private void Awake()
        {
            // Cached in Awake so that Start can use it; RequireComponent ensures the text
            // component exists.
            _text = GetComponent<TMPro.TMP_Text>();    
        }

        private void Start()
        {
            var choose = _localizer["forhire_header_warriorjob_choose"];
            // The middle part is wrapped in TextMeshPro colour and size tags before it is inserted
            // into the format.
            var two = string.Format("<#959B2FFF><size=+16>{0}</size></color>", _localizer["forhire_header_warriorjob_two"]);
            var magiswords = _localizer["forhire_header_warriorjob_magiswords"];

            _text.text =
                _localizer["forhire_header_warriorjob_format"]
                .WithParam("choose", choose)
                .WithParam("two", two)
                .WithParam("magiswords", magiswords);
        }
    }
}
