namespace Dalton
{
    /// <summary>
    /// Client of the Dalton service, whose errors arrive as GenericErrorSignal. The game makes no
    /// Dalton call of its own, so only the cheats hold one.
    /// </summary>
    public class DaltonService
    {
    }
}
