// Stand-in for the Spine engine plug-in's SkeletonDataAsset: instead of exported skeleton and atlas files it
// holds the plain description of a skeleton (bones, slots, skins, animations with their lengths and events) as
// serialized fields, which a data file or a program fills, and builds the SkeletonData from it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class BoneInfo
        {
            public string name;
            /// <summary>The parent bone's name, listed before this one; empty for a root.</summary>
            public string parent;
        }

        [Serializable]
        public class SlotInfo
        {
            public string name;
            /// <summary>The bone's name; empty for the first bone.</summary>
            public string bone;
            /// <summary>The attachment shown in the setup pose; empty for none.</summary>
            public string attachment;
            /// <summary>Further attachments of the default skin for this slot.</summary>
            public List<string> attachments = new List<string>();
        }

        [Serializable]
        public class SkinAttachmentInfo
        {
            public string slot;
            public string name;
        }

        [Serializable]
        public class SkinInfo
        {
            public string name;
            public List<SkinAttachmentInfo> attachments = new List<SkinAttachmentInfo>();
        }

        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
            public int intValue;
            public float floatValue;
            public string stringValue;
        }

        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
            public List<EventInfo> events = new List<EventInfo>();
        }

        /// <summary>The SkeletonData's name; empty gives the asset's name.</summary>
        public string skeletonName;
        public float defaultMix;
        /// <summary>Empty gives one bone, "root".</summary>
        public List<BoneInfo> bones = new List<BoneInfo>();
        public List<SlotInfo> slots = new List<SlotInfo>();
        public List<SkinInfo> skins = new List<SkinInfo>();
        public List<AnimationInfo> animations = new List<AnimationInfo>();

        [NonSerialized] private SkeletonData skeletonData;
        [NonSerialized] private AnimationStateData stateData;

        /// <summary>The SkeletonData, built from the fields on first use (or the one given to SetSkeletonData).</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = build();
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null)
            {
                stateData = new AnimationStateData(GetSkeletonData(false)) { DefaultMix = defaultMix };
            }
            return stateData;
        }

        /// <summary>Uses the given SkeletonData in place of the one the fields describe.</summary>
        public void SetSkeletonData(SkeletonData data)
        {
            skeletonData = data;
            stateData = null;
        }

        /// <summary>Drops the built data, so the next GetSkeletonData builds it again from the fields.</summary>
        public void Clear()
        {
            skeletonData = null;
            stateData = null;
        }

        private SkeletonData build()
        {
            SkeletonData data = new SkeletonData { Name = string.IsNullOrEmpty(skeletonName) ? name : skeletonName };
            foreach (BoneInfo bone in bones ?? new List<BoneInfo>())
            {
                BoneData parent = string.IsNullOrEmpty(bone.parent) ? null : data.FindBone(bone.parent);
                if (!string.IsNullOrEmpty(bone.parent) && parent == null)
                {
                    throw new ArgumentException("Parent bone not found: " + bone.parent);
                }
                data.Bones.Add(new BoneData(data.Bones.Count, bone.name, parent));
            }
            if (data.Bones.Count == 0)
            {
                data.Bones.Add(new BoneData(0, "root", null));
            }

            Skin defaultSkin = new Skin("default");
            bool hasDefault = false;
            foreach (SlotInfo slot in slots ?? new List<SlotInfo>())
            {
                BoneData bone = string.IsNullOrEmpty(slot.bone) ? data.Bones.Items[0] : data.FindBone(slot.bone);
                if (bone == null)
                {
                    throw new ArgumentException("Slot bone not found: " + slot.bone);
                }
                SlotData slotData = new SlotData(data.Slots.Count, slot.name, bone);
                slotData.AttachmentName = string.IsNullOrEmpty(slot.attachment) ? null : slot.attachment;
                data.Slots.Add(slotData);
                IEnumerable<string> names = (slot.attachments ?? new List<string>()).Concat(new[] { slotData.AttachmentName });
                foreach (string attachment in names.Where(n => !string.IsNullOrEmpty(n)))
                {
                    defaultSkin.AddAttachment(slotData.Index, attachment, new Attachment(attachment));
                    hasDefault = true;
                }
            }
            if (hasDefault)
            {
                data.DefaultSkin = defaultSkin;
                data.Skins.Add(defaultSkin);
            }
            foreach (SkinInfo skin in skins ?? new List<SkinInfo>())
            {
                Skin skinData = new Skin(skin.name);
                foreach (SkinAttachmentInfo attachment in skin.attachments ?? new List<SkinAttachmentInfo>())
                {
                    int slotIndex = data.FindSlotIndex(attachment.slot);
                    if (slotIndex < 0)
                    {
                        throw new ArgumentException("Skin slot not found: " + attachment.slot);
                    }
                    skinData.AddAttachment(slotIndex, attachment.name, new Attachment(attachment.name));
                }
                data.Skins.Add(skinData);
            }

            foreach (AnimationInfo animation in animations ?? new List<AnimationInfo>())
            {
                ExposedList<Timeline> timelines = new ExposedList<Timeline>();
                List<EventInfo> events = (animation.events ?? new List<EventInfo>()).OrderBy(e => e.time).ToList();
                if (events.Count > 0)
                {
                    EventTimeline timeline = new EventTimeline(events.Count);
                    for (int i = 0; i < events.Count; i++)
                    {
                        EventData eventData = data.FindEvent(events[i].name);
                        if (eventData == null)
                        {
                            eventData = new EventData(events[i].name);
                            data.Events.Add(eventData);
                        }
                        timeline.SetFrame(i, new Event(events[i].time, eventData)
                        {
                            Int = events[i].intValue,
                            Float = events[i].floatValue,
                            String = events[i].stringValue
                        });
                    }
                    timelines.Add(timeline);
                }
                data.Animations.Add(new Animation(animation.name, timelines, animation.duration));
            }
            return data;
        }
    }
}
