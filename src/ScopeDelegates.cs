/// <summary>
/// Two callback shapes: a sender with a variable number of arguments, and a property name with its
/// value.
/// </summary>
public delegate void OnElementCallback(object sender, params object[] args);

public delegate void OnPropertyChange(string propertyName, object value);
