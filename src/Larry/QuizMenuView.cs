/*
 * Menu view that runs a quiz while it is shown: showing starts the quiz and hiding ends it. A pass
 * or a skip ends the quiz and starts a new game, while a fail returns to the previous menu. Button
 * and quiz event handlers are attached only while the view is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class QuizMenuView : AMenuControllerView
    {
        #region Fields

        //UI
        [Header("Buttons")]
        [SerializeField]
        Button skipButton;

        //Scripts
        [SerializeField]
        QuizController quizController;

        #endregion

        #region Mono

        void OnEnable()
        {
            skipButton.onClick.AddListener(onSkipButtonSubmitted);
            quizController.PassedQuizEvent += onPassedQuizEvent;
            quizController.FailedQuizEvent += onFailedQuizEvent;
        }

        void OnDisable()
        {
            skipButton.onClick.RemoveListener(onSkipButtonSubmitted);
            quizController.PassedQuizEvent -= onPassedQuizEvent;
            quizController.FailedQuizEvent -= onFailedQuizEvent;
        }

        void OnDestroy()
        {
            skipButton.onClick.RemoveListener(onSkipButtonSubmitted);
            quizController.PassedQuizEvent -= onPassedQuizEvent;
            quizController.FailedQuizEvent -= onFailedQuizEvent;
        }

        #endregion

        #region AMenuView

        public override IEnumerator Show(float duration)
        {
            // The quiz is started before the base class builds its show iterator.
            quizController.StartQuiz();

            return base.Show(duration);
        }

        public override IEnumerator Hide(float duration)
        {
            quizController.EndQuiz();

            return base.Hide(duration);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Skipping does exactly what passing does.
        /// </summary>
        void onSkipButtonSubmitted()
        {
            quizController.EndQuiz();
            controller.NewGame();
        }

        void onPassedQuizEvent()
        {
            quizController.EndQuiz();
            controller.NewGame();
        }

        void onFailedQuizEvent()
        {
            // Closing the menu pops the quiz from the history, and the switch hides this view
            // through Hide, which ends the quiz as well.
            controller.CloseCurrentMenu();
        }

        #endregion
    }
}
