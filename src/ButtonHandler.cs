// Handler of the GUI screens' button events: the sender is the screen that raised the event.
public delegate void ButtonHandler(object _sender);
