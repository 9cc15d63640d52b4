namespace Daltara.Stickers
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Editor settings for iOS sticker pack signing.
    /// </summary>
    [System.Serializable]
    public class SigningSettings
    {
        public bool AutomaticSigning;
        public string ProvisioningProfile;
        public string ProvisioningProfileSpecifier;
    }

    /// <summary>
    /// Sticker data container, containing a sequence of texture frames and metadata required to present it as a sticker.
    /// </summary>
    public class Sticker : ScriptableObject {
        public string Name;

        public int Repetitions;

        // Number of frames per second
        public int Fps = 15;

        public int Index;

        /// <summary>
        /// If the frames should be played in sequence. (Used for animation)
        /// </summary>
        public bool Sequence;

        /// <summary>
        /// The image frame(s).
        /// </summary>
        public List<Texture2D> Frames;

        /// <summary>
        /// Clone or 'copy' another sticker's settings.
        /// </summary>
        public void CopyFrom(Sticker sticker, int i) {
            // Renames the Unity asset object as well as the Name field.
            this.name = sticker.Name;
            Name = sticker.Name;
            Fps = sticker.Fps;
            Repetitions = sticker.Repetitions;
            Index = i;
            Sequence = sticker.Sequence;
            Frames = sticker.Frames;
        }
    }
}
