/*
 * Plays or stops a spark particle system. Start sets it once from a boolean expression, and the
 * exposed Play and Stop let other code change it later without evaluating that expression again.
 */
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using UnityEngine;

public class LeftysBarRoom_SparkParticleController : MonoBehaviour
{
    [SerializeField] private new ParticleSystem particleSystem;
    [SerializeField] private CBBoolExpressionData sparksActiveExpression;
    /// <summary>
    /// Static, so every instance shares the first ExpressionSystem that was registered or fetched
    /// from SystemManager in Start.
    /// </summary>
    private static ExpressionSystem expressionSystem;
    private bool sparksActive;

    public void RegisterSystem(ExpressionSystem expressionSystem)
    {
        LeftysBarRoom_SparkParticleController.expressionSystem = expressionSystem;
    }

    void Start()
    {
        if (expressionSystem == null)
        {
            RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
        }
        sparksActive = expressionSystem.Evaluate(sparksActiveExpression);

        // A true result plays the particles and a false result stops them.
        if (sparksActive)
        {
            particleSystem.Play();
        }
        else
        {
            particleSystem.Stop();
        }
    }

    [ExposeMethod]
    public void Play()
    {
        particleSystem.Play();
    }

    [ExposeMethod]
    public void Stop()
    {
        particleSystem.Stop();
    }
}
