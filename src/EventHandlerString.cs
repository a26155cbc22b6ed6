/***********************************************
  * EventHandlerString
  ***********************************************/


/// <summary>
/// Event raised with a text answer, e.g. the Facebook share result ("complete").
/// </summary>
public delegate void EventHandlerString(string _sValue);
