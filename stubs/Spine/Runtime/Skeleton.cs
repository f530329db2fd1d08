// Stand-in for the Spine runtime's Skeleton, Bone and Slot (plain: nothing is posed or drawn; the flips,
// the skin, the slots' attachments and the bones' local transforms are kept).
using System;

namespace Spine
{
    public class Skeleton
    {
        private readonly SkeletonData data;

        public Skeleton(SkeletonData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            Bones = new ExposedList<Bone>(data.Bones.Count);
            foreach (BoneData boneData in data.Bones)
            {
                Bone parent = boneData.Parent == null ? null : Bones.Items[boneData.Parent.Index];
                Bones.Add(new Bone(boneData, this, parent));
            }
            Slots = new ExposedList<Slot>(data.Slots.Count);
            foreach (SlotData slotData in data.Slots)
            {
                Slots.Add(new Slot(slotData, Bones.Items[slotData.BoneData.Index]));
            }
            SetToSetupPose();
        }

        public SkeletonData Data { get { return data; } }
        public ExposedList<Bone> Bones { get; private set; }
        public ExposedList<Slot> Slots { get; private set; }
        public Bone RootBone { get { return Bones.Count == 0 ? null : Bones.Items[0]; } }
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }
        public bool FlipY { get; set; }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName");
            }
            foreach (Bone bone in Bones)
            {
                if (bone.Data.Name == boneName)
                {
                    return bone;
                }
            }
            return null;
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null)
            {
                throw new ArgumentNullException("slotName");
            }
            foreach (Slot slot in Slots)
            {
                if (slot.Data.Name == slotName)
                {
                    return slot;
                }
            }
            return null;
        }

        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            SetSlotsToSetupPose();
        }

        public void SetBonesToSetupPose()
        {
            foreach (Bone bone in Bones)
            {
                bone.SetToSetupPose();
            }
        }

        /// <summary>Each slot shows its setup attachment again.</summary>
        public void SetSlotsToSetupPose()
        {
            foreach (Slot slot in Slots)
            {
                slot.SetToSetupPose();
            }
        }

        /// <summary>Sets the skin by name; throws when the data has no such skin.</summary>
        public void SetSkin(string skinName)
        {
            Skin skin = data.FindSkin(skinName);
            if (skin == null)
            {
                throw new ArgumentException("Skin not found: " + skinName, "skinName");
            }
            SetSkin(skin);
        }

        /// <summary>
        /// Sets the skin. A slot whose attachment (with no skin before, its setup attachment) has a
        /// namesake in the new skin shows that one; null leaves only the default skin.
        /// </summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null)
            {
                foreach (Slot slot in Slots)
                {
                    string name = Skin == null ? slot.Data.AttachmentName : (slot.Attachment == null ? null : slot.Attachment.Name);
                    if (name != null)
                    {
                        Attachment attachment = newSkin.GetAttachment(slot.Data.Index, name);
                        if (attachment != null)
                        {
                            slot.Attachment = attachment;
                        }
                    }
                }
            }
            Skin = newSkin;
        }

        /// <summary>The attachment by slot and name from the skin, else from the default skin; null when neither has it.</summary>
        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return GetAttachment(data.FindSlotIndex(slotName), attachmentName);
        }

        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (attachmentName == null)
            {
                throw new ArgumentNullException("attachmentName");
            }
            Attachment attachment = Skin == null ? null : Skin.GetAttachment(slotIndex, attachmentName);
            if (attachment == null && data.DefaultSkin != null)
            {
                attachment = data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
            }
            return attachment;
        }

        /// <summary>Shows the named attachment in the slot, or none for a null name; throws for an unknown slot or attachment.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            Slot slot = FindSlot(slotName);
            if (slot == null)
            {
                throw new ArgumentException("Slot not found: " + slotName, "slotName");
            }
            Attachment attachment = null;
            if (attachmentName != null)
            {
                attachment = GetAttachment(slot.Data.Index, attachmentName);
                if (attachment == null)
                {
                    throw new ArgumentException("Attachment not found: " + attachmentName + ", for slot: " + slotName, "attachmentName");
                }
            }
            slot.Attachment = attachment;
        }

        public override string ToString()
        {
            return data.Name ?? base.ToString();
        }
    }

    public class Bone
    {
        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Data = data;
            // This stub does not check skeleton for null, unlike Spine's Bone, which throws
            // ArgumentNullException for a null skeleton.
            Skeleton = skeleton;
            Parent = parent;
            SetToSetupPose();
        }

        public BoneData Data { get; private set; }
        public Skeleton Skeleton { get; private set; }
        public Bone Parent { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }

        public void SetToSetupPose()
        {
            X = Data.X;
            Y = Data.Y;
            Rotation = Data.Rotation;
            ScaleX = Data.ScaleX;
            ScaleY = Data.ScaleY;
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class Slot
    {
        public Slot(SlotData data, Bone bone)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (bone == null)
            {
                throw new ArgumentNullException("bone");
            }
            Data = data;
            // Unlike Spine's Slot, this constructor does not put the slot in its setup pose, so
            // Attachment stays null until Skeleton's constructor calls SetToSetupPose.
            Bone = bone;
        }

        public SlotData Data { get; private set; }
        public Bone Bone { get; private set; }
        public Skeleton Skeleton { get { return Bone.Skeleton; } }
        /// <summary>The attachment shown; null for none.</summary>
        public Attachment Attachment { get; set; }

        public void SetToSetupPose()
        {
            Attachment = Data.AttachmentName == null ? null : Skeleton.GetAttachment(Data.Index, Data.AttachmentName);
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }
}
