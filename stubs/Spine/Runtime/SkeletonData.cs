// Stand-in for the Spine runtime's setup data: SkeletonData, BoneData, SlotData, Skin and Attachment (plain:
// an attachment is a name; the data is what a program or a test gives, see Spine.Unity.SkeletonDataAsset).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public SkeletonData()
        {
            Bones = new ExposedList<BoneData>();
            Slots = new ExposedList<SlotData>();
            Skins = new ExposedList<Skin>();
            Events = new ExposedList<EventData>();
            Animations = new ExposedList<Animation>();
        }

        public string Name { get; set; }
        public ExposedList<BoneData> Bones { get; private set; }
        public ExposedList<SlotData> Slots { get; private set; }
        public ExposedList<Skin> Skins { get; private set; }
        /// <summary>The skin that holds the attachments no named skin holds; null when there is none.</summary>
        public Skin DefaultSkin { get; set; }
        public ExposedList<EventData> Events { get; private set; }
        public ExposedList<Animation> Animations { get; private set; }

        public BoneData FindBone(string boneName)
        {
            return find(Bones, boneName, "boneName", b => b.Name);
        }

        public int FindBoneIndex(string boneName)
        {
            BoneData bone = FindBone(boneName);
            return bone == null ? -1 : bone.Index;
        }

        public SlotData FindSlot(string slotName)
        {
            return find(Slots, slotName, "slotName", s => s.Name);
        }

        public int FindSlotIndex(string slotName)
        {
            SlotData slot = FindSlot(slotName);
            return slot == null ? -1 : slot.Index;
        }

        public Skin FindSkin(string skinName)
        {
            return find(Skins, skinName, "skinName", s => s.Name);
        }

        public EventData FindEvent(string eventDataName)
        {
            return find(Events, eventDataName, "eventDataName", e => e.Name);
        }

        public Animation FindAnimation(string animationName)
        {
            return find(Animations, animationName, "animationName", a => a.Name);
        }

        private static T find<T>(ExposedList<T> list, string name, string parameter, Func<T, string> nameOf) where T : class
        {
            if (name == null)
            {
                throw new ArgumentNullException(parameter, parameter + " cannot be null.");
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (nameOf(list.Items[i]) == name)
                {
                    return list.Items[i];
                }
            }
            return null;
        }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }
    }

    public class BoneData
    {
        public BoneData(int index, string name, BoneData parent)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // Spine's BoneData throws ArgumentException for a negative index, but this stub takes
            // any index.
            Index = index;
            Name = name;
            Parent = parent;
            ScaleX = 1f;
            ScaleY = 1f;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public BoneData Parent { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class SlotData
    {
        public SlotData(int index, string name, BoneData boneData)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (boneData == null)
            {
                throw new ArgumentNullException("boneData");
            }
            // As with BoneData, Spine's SlotData rejects a negative index, but this stub does not.
            Index = index;
            Name = name;
            BoneData = boneData;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public BoneData BoneData { get; private set; }
        /// <summary>The attachment the slot shows in the setup pose; null for none.</summary>
        public string AttachmentName { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Spine's Attachment is abstract, and the concrete attachment types derive from it. Here it is
    /// a concrete class that holds only a name.
    /// </summary>
    public class Attachment
    {
        public Attachment(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Attachments by slot index and name.</summary>
    public class Skin
    {
        private readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public Skin(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
        }

        public string Name { get; private set; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException("attachment");
            }
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        /// <summary>The attachment for the slot and name, or null.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
            return attachment;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
