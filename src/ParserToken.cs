/// <summary>
/// Parser symbols; starting at 65536 places every value above any 16-bit char value.
/// </summary>
internal enum ParserToken
{
	None = 65536,
	Number,
	True,
	False,
	Null,
	CharSeq,
	Char,
	Text,
	Object,
	ObjectPrime,
	Pair,
	PairRest,
	Array,
	ArrayPrime,
	Value,
	ValueRest,
	String,
	End,
	Epsilon
}
