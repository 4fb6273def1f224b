/// <summary>
/// Holds one named parameter whose value is a string, int or float, the type being fixed by
/// whichever constructor built it; getValue renders it as text, numbers through ToString in the
/// current culture, and a default-constructed instance falls to the string case and returns null.
/// </summary>
public struct AParameter
{
	public string name;

	private string stringValue;
	private int intValue;
	private float floatValue;

	private ParamType paramType;

	public AParameter (string _name, string _value)
	{
		paramType = ParamType.pString;
		name = _name;
		stringValue = _value;

		intValue = 0;
		floatValue = 0;
	}

	public AParameter (string _name, int _value)
	{
		paramType = ParamType.pInt;
		name = _name;
		stringValue = string.Empty;
		intValue = _value;

		floatValue = 0;
	}

	public AParameter (string _name, float _value)
	{
		paramType = ParamType.pFloat;
		name = _name;
		stringValue = string.Empty;
		intValue = 0;

		floatValue = _value;
	}

	public string getValue ()
	{
		string val = string.Empty;

		switch (paramType) {
		case ParamType.pFloat:
			val = floatValue.ToString ();
			break;
		case ParamType.pInt:
			val = intValue.ToString ();
			break;
		default:
			val = stringValue;
			break;
		}

		return val;
	}

	private enum ParamType{
		pString,
		pInt,
		pFloat
	}
}
