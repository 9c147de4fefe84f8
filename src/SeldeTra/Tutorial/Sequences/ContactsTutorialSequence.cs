/*
 * Contacts tutorial: the first step waits for the contacts app to launch and shows contacts_1. The
 * second waits until a character's details are viewed and shows contacts_character.
 */
using System;
using System.Collections.Generic;
using Common.Content;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public partial class ContactsTutorialSequence : BaseTutorialSequence
  {
    private readonly CharacterDetailsViewedSignal _characterDetailsViewedSignal;

    [Inject]
    public ContactsTutorialSequence(CharacterDetailsViewedSignal characterDetailsViewedSignal, AllSeldeTra allSeldeTra)
    {
      _characterDetailsViewedSignal = characterDetailsViewedSignal;

      // The viewed character passed to the second step is not used by its dialogue.
      _sequenceSteps = new List<Func<IPromise>>
      {
        () => WaitForAppLaunched(allSeldeTra.ContactsApp).Then(
               () => ShowDialogue("contacts_1")),
        () => WaitForCharacterDetailsViewed().Then(
               (Character c) => ShowDialogue("contacts_character"))
      };
    }

    public class Factory : Factory<ContactsTutorialSequence>
    {
    }
  }
}
