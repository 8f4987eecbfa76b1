/// <summary>
/// The board layouts of the 15 levels that the game setup carousel shows (level0 to level14).
/// </summary>
public static class Levels
{
	/// <summary>
	/// One string a row, one character a column, in the doubled-column hex grid of HelperMethods:
	/// a tile's neighbours are at (0,+/-2) and (+/-1,+/-1), so a row holds tiles on every other
	/// column. '.' is no tile, a digit is a tile with that many fish, and 'o' is a tile whose fish
	/// GameManager deals from its 60 shuffled values, which makes the level randomized (so it has
	/// at most 60 tiles). Fixed levels have at least 9 one-fish tiles, enough for every penguin.
	/// </summary>
	private static readonly string[][] kLayouts = {
		// 0: The full board, 8 rows of 7 and 8 tiles, randomized
		new string[] {
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o"
		},
		// 1: Hexagon
		new string[] {
			"....1.1.1.1....",
			"...1.2.2.2.1...",
			"..1.2.3.3.2.1..",
			".1.2.3.1.3.2.1.",
			"..1.2.3.3.2.1..",
			"...1.2.2.2.1...",
			"....1.1.1.1...."
		},
		// 2: Lagoon
		new string[] {
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o"
		},
		// 3: Pyramid
		new string[] {
			".......1.......",
			"......1.1......",
			".....1.2.1.....",
			"....1.2.2.1....",
			"...1.2.3.2.1...",
			"..1.2.3.3.2.1..",
			".1.2.3.1.3.2.1.",
			"1.2.3.1.1.3.2.1"
		},
		// 4: Horseshoe
		new string[] {
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o"
		},
		// 5: Diamond
		new string[] {
			"......1.1......",
			".....1.2.1.....",
			"....1.2.2.1....",
			"...1.3.3.3.1...",
			"....1.2.2.1....",
			".....1.2.1.....",
			"......1.1......"
		},
		// 6: Twin islands
		new string[] {
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o"
		},
		// 7: Bridges
		new string[] {
			".1.2.1...1.2.1.",
			"2.3.2.....2.3.2",
			".1.3.1.2.1.3.1.",
			"1.2.2.....2.2.1",
			".1.3.1...1.3.1.",
			"2.1.2.1.1.2.1.2",
			".1.2.1...1.2.1.",
			"1.3.1.....1.3.1"
		},
		// 8: Atoll
		new string[] {
			"...o.o.o.o.o...",
			"..o.o.o.o.o.o..",
			".o.o.o...o.o.o.",
			"o.o.o.....o.o.o",
			".o.o.o...o.o.o.",
			"..o.o.o.o.o.o..",
			"...o.o.o.o.o..."
		},
		// 9: Ring
		new string[] {
			"....1.2.2.1....",
			"...2.3.1.3.2...",
			"..1.2.....2.1..",
			".1.3.......3.1.",
			"..1.2.....2.1..",
			"...2.3.1.3.2...",
			"....1.2.2.1...."
		},
		// 10: Swiss cheese
		new string[] {
			".o.o.o.o.o.o.o.",
			"o.o...o.o...o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o...o.o.o...o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o...o.o.o"
		},
		// 11: Slope
		new string[] {
			".1.2.3.1.......",
			"..1.2.2.1......",
			"...1.3.1.2.....",
			"....2.1.3.1....",
			".....1.2.1.3...",
			"......3.1.2.1..",
			".......1.2.2.1.",
			"........1.3.2.1"
		},
		// 12: River
		new string[] {
			".o...o.o.o.o.o.",
			"o.o...o.o.o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o...o.o.o.o",
			".o.o.o...o.o.o.",
			"o.o.o.o...o.o.o",
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o...o.o"
		},
		// 13: Hourglass
		new string[] {
			".1.2.3.2.3.2.1.",
			"..1.2.1.1.2.1..",
			"...1.3.2.3.1...",
			"....1.2.2.1....",
			"...1.3.1.3.1...",
			"..1.2.2.2.2.1..",
			".1.3.1.2.1.3.1.",
			"1.2.1.3.3.1.2.1"
		},
		// 14: Crescent
		new string[] {
			".o.o.o.o.o.o.o.",
			"o.o.o.o.o.o.o.o",
			".o.o.o.o.o.....",
			"o.o.o.o.o......",
			".o.o.o.o.......",
			"o.o.o.o.o......",
			".o.o.o.o.o.....",
			"o.o.o.o.o.o.o.o"
		}
	};

	/// <summary>
	/// Set by LoadLevelLayout: true when the tiles' fish are dealt at random.
	/// </summary>
	public static bool LoadedLevelIsRandomized { get; private set; }

	/// <summary>
	/// Set by LoadLevelLayout: true when the level has an even number of rows. GameManager starts
	/// the rows of the other levels at zOffsetOdd.
	/// </summary>
	public static bool LoadedLevelHasEvenRows { get; private set; }

	/// <summary>
	/// Returns the layout of a level as [row, column]: 0 for no tile, otherwise the tile's fish
	/// (1 on a randomized level, where the value only marks a tile).
	/// </summary>
	public static int[,] LoadLevelLayout(int level)
	{
		string[] rows = kLayouts[level];
		int[,] layout = new int[rows.Length, rows[0].Length];
		LoadedLevelIsRandomized = false;
		
		for (int row = 0; row < rows.Length; row++)
		{
			for (int col = 0; col < rows[row].Length; col++)
			{
				char cell = rows[row][col];
				if (cell == 'o')
				{
					layout[row, col] = 1;
					LoadedLevelIsRandomized = true;
				}
				else if (cell != '.')
				{
					layout[row, col] = cell - '0';
				}
			}
		}
		
		LoadedLevelHasEvenRows = (rows.Length % 2 == 0);
		return layout;
	}
}
