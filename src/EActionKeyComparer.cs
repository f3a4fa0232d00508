using System.Collections.Generic;

//! \brief
//!	Comparator helper to store the action in a Dictionary with EAction as Key
public class EActionKeyComparer : IEqualityComparer<EAction>
{
//---------------------------------------------------------------------------
//! \name Public methods
//! \{

	public bool Equals(EAction x, EAction y) {
		return x == y;
	}

	public int GetHashCode(EAction x) {
		// The enum's numeric value is the hash, so equal actions always hash alike.
		return (int)x;
	}

//! \}
};
