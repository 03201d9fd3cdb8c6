/*
 * Fills one leaderboard row from a LeaderboardItemData and loads the user's profile picture
 * asynchronously.
 */
using com.fenvito.blackbox.Gameplay.Socials;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Leaderboard
{
    public class LeaderboardItem : MonoBehaviour
    {
        private LeaderboardItemData _data;

        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _score;
        [SerializeField]
        private Image _photo;

        public void Initialize(LeaderboardItemData itemData)
        {
            _data = itemData;

            _name.text = itemData.UserName;
            _score.text = itemData.Score;
            LoadPhoto(itemData.UserId);
        }

        /// <summary>
        /// The picture is requested at the photo's current rect size, and the sprite is cut from
        /// the texture's bottom-left corner at that same size with a bottom-left pivot. The photo
        /// object is turned on only when a texture arrives; otherwise it keeps its prefab state.
        /// </summary>
        private void LoadPhoto(string userId)
        {
            Rect spriteRect = new Rect(Vector2.zero, _photo.rectTransform.rect.size);
            FacebookConnector.LoadUserPicture(userId, spriteRect.size, (Texture2D texture) =>
            {
                if (texture)
                {
                    _photo.gameObject.SetActive(true);
                    _photo.sprite = Sprite.Create(texture, spriteRect, Vector2.zero);
                }
            });
        }
    }
}
