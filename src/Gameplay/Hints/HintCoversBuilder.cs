/*
 * Places one HintCover over each word of a UI Text, using the vertices its text generator
 * produced, four per character quad. When the object is enabled with BuildCover set, covers are
 * rebuilt at end of frame, after the Text has laid out. Every child of the container is destroyed
 * on disable and before each rebuild.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Hints
{
    public class HintCoversBuilder : MonoBehaviour
    {
        public Text HintText;
        public HintCover CoverPrefab;
        public RectTransform CoversContainer;

        public List<HintCover> Covers { get; private set; }
        public bool BuildCover { get; set; }

        private void Awake()
        {
            Covers = new List<HintCover>();
        }

        private void OnEnable()
        {
            if (BuildCover) this.WaitForEndOfFrame(UpdateCovers);
        }

        private void OnDisable()
        {
            RemoveAllCovers();
        }

        private void UpdateCovers()
        {
            RemoveAllCovers();
            var verts = HintText.cachedTextGenerator.verts;
            var wordSequenceCount = 0;

            for (var i = 0; i < verts.Count; i += 4)
            {
                // A quad whose first and third vertices share a y has no height and ends a word.
                // The run of wordSequenceCount taller quads before it becomes one cover.
                if (verts[i].position.y == verts[i + 2].position.y)
                {
                    // Example: tall quads at 0, 4 and 8 followed by a flat quad at 12 give
                    // startIndex 12 - 3*4 = 0 and endIndex 11, so vertices 0 to 11 are bounded.
                    var startIndex = i - wordSequenceCount * 4;
                    var endIndex = i - 1;
                    CreateWordCover(verts, startIndex, endIndex);
                    wordSequenceCount = 0;
                }
                else wordSequenceCount++;
            }
        }
        
        private void CreateWordCover(IList<UIVertex> verts, int startIndex, int endIndex)
        {
            var bounds = new Bounds(verts[startIndex].position, Vector3.zero);

            // Stepping by two from a quad boundary takes vertices 0 and 2 of each quad, corners
            // that bound the word's box. When two flat quads are adjacent, startIndex exceeds
            // endIndex, the loop is skipped, and a zero-sized cover is still made at the flat
            // quad's vertex.
            for (var i = startIndex; i <= endIndex; i += 2)
            {
                bounds.Encapsulate(verts[i].position);
            }
            
            var cover = Instantiate(CoverPrefab, CoversContainer, false);
            var rect = cover.GetComponent<RectTransform>();
            rect.anchoredPosition = bounds.center;
            rect.sizeDelta = bounds.size;
            Covers.Add(cover);
        }

        private void RemoveAllCovers()
        {
            // The children are walked backwards and Covers is cleared, so anything else parented
            // under CoversContainer is destroyed too.
            for (var i = CoversContainer.childCount - 1; i >= 0; i--)
            {   
                CoversContainer.GetChild(i).gameObject.SafeDestroy();
            }
            
            Covers.Clear();
        }
    }
}
