/*
 * A map location as content: its image, a landmark image and street backgrounds.
 */
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class MapLocationVO : ContentItemVO
	{
		public string image { get; set; }
		public string landmark_image { get; set; }
		public List<string> street_backgrounds { get; set; } = new List<string>();
	}
}
