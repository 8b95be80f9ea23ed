// Stand-in of the Windows Phone 7.1 platform: Microsoft.Phone.Shell. The phone's start screen isn't
// here: the app's primary tile keeps the data it was last given, so that a run can read it back.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    public sealed class ShellTile
    {
        private static readonly ShellTile[] Tiles = { new ShellTile() };

        private ShellTile()
        {
            Data = new StandardTileData();
        }

        // The app's primary tile.
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return Tiles; }
        }

        public ShellTileData Data { get; private set; }

        public void Update(ShellTileData data)
        {
            Data = data;
        }
    }
}
