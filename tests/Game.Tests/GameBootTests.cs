/*
 * Boots the systems once and checks that every concrete CBSystem type in the assembly has a
 * component on the boot object. It then feeds a series of queued inputs through them and requires
 * one menu toggle, the cursor at the last mouse position and no logged exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalveTec.Larry;
using ZalveTec.Systems;

namespace Game.Tests
{
    public class GameBootTests : GameTest
    {
        [Fact]
        public void BootObjectCarriesEverySystemAndRunsInputThroughThemWithoutAnException()
        {
            List<string> exceptions = new List<string>();
            // Registered before booting, so exceptions raised while the systems start count too.
            Application.logMessageReceived += (condition, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(condition);
                }
            };
            GameObject boot = BootSystems();

            // Found by reflection over the assembly, so a new system class fails this test until
            // the boot object carries it.
            Type[] systems = typeof(CBSystem).Assembly.GetTypes().Where(t => typeof(CBSystem).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            Assert.Empty(systems.Where(t => boot.GetComponent(t) == null).Select(t => t.FullName));

            int menuToggles = 0;
            SystemManager.GetSystem<InputSystem>().ToggleMenuEvent += () => menuToggles++;
            Engine.RunFrame();
            foreach (string input in new[] { "Escape", "mouse 100 100", "click 100 100", "Tab", "Space" })
            {
                Input.QueueEvent(input);
                Engine.RunFrames(2);
            }
            Assert.Equal(1, menuToggles);
            Assert.Equal(new Vector3(100, 100, 0), SystemManager.GetSystem<CursorSystem>().GetPosition());
            Assert.Empty(exceptions);
        }
    }
}
