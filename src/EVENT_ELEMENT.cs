/// <summary>
/// The game's callback type: every asynchronous step hands its result on through one of these.
/// </summary>
public delegate void EVENT_ELEMENT(object data);
