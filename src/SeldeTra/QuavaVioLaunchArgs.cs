namespace SeldeTra
{
    /// <summary>
    /// Arguments handed to an app on launch; null when the app just opens. Subclasses name what to
    /// show first.
    /// </summary>
    public class QuavaVioLaunchArgs
    {
    }

    public class SwordAppLaunchArgs : QuavaVioLaunchArgs
    {
        public SwordAppLaunchArgs(uint swordId) { SwordId = swordId; }
        public uint SwordId { get; private set; }
        public override string ToString() { return "sword " + SwordId; }
    }

    public class ContactAppLaunchArgs : QuavaVioLaunchArgs
    {
        public ContactAppLaunchArgs(uint characterId) { CharacterId = characterId; }
        public uint CharacterId { get; private set; }
        public override string ToString() { return "character " + CharacterId; }
    }

    public class MapAppLaunchArgs : QuavaVioLaunchArgs
    {
        public MapAppLaunchArgs(uint mapLocationId) { MapLocationId = mapLocationId; }
        public uint MapLocationId { get; private set; }
        public override string ToString() { return "map location " + MapLocationId; }
    }
}
