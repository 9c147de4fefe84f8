/*
 * Fills the trophy detail page: the shared TrophyView shows the image and progress bar, the header
 * gets the trophy's name and the description its unlock hint.
 */
using Common.Content;
using TMPro;
using UnityEngine;

namespace SeldeTra.TrophiesApp
{
  public class TrophyDetailPage : MonoBehaviour
  {
    [SerializeField] private TrophyView _trophyView;
    [SerializeField] private TMP_Text _header;
    [SerializeField] private TMP_Text _description;


    public void SetTrophy(Trophy trophy)
    {
      _trophyView.SetTrophy(trophy);
      _header.text = trophy.Name;
      _description.text = trophy.UnlockHint;
    }
  }
}
