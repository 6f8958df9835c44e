// Stand-in for SVG Importer's renderer and UI image components.
namespace SVGImporter
{
    public class SVGRenderer : UnityEngine.Behaviour { }

    public class SVGImage : UnityEngine.Behaviour
    {
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1, 1);
        public bool raycastTarget = true;
    }
}
