/*
 * StartQuiz first clears old listeners through EndQuiz, then wires each answer button to its own
 * index and shows question 0. Each click compares that index with the current question's
 * CorrectAnswer and either moves on or raises FailedQuizEvent. currentQuestion is the shared
 * state: at -1 no quiz runs and clicks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.Databases;
using ZalveTec.Localisation;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Runs the quiz shown before a new game: asks its questions one after another with one answer
    /// button per answer. A wrong answer fails the quiz; answering all of them right passes it.
    /// </summary>
    public class QuizController : MonoBehaviour
    {
        #region Types

        [Serializable]
        public class QuizQuestion
        {
            [CBDatabaseRefType(typeof(TextDatabase))]
            public CBDatabaseRef Question;

            [CBDatabaseRefType(typeof(TextDatabase))]
            public List<CBDatabaseRef> Answers;

            /// <summary>
            /// Index into Answers, matched by position: answer i is shown on answerButtons[i], and
            /// clicking that button submits i.
            /// </summary>
            public int CorrectAnswer;
        }

        public delegate void QuizDelegate();

        #endregion

        #region Fields

        [SerializeField]
        List<QuizQuestion> questions;

        //UI
        [Header("UI")]
        [SerializeField]
        LocalisedUIText questionText;

        [SerializeField]
        List<Button> answerButtons;

        int currentQuestion = -1;

        #endregion

        public event QuizDelegate PassedQuizEvent;
        public event QuizDelegate FailedQuizEvent;

        #region Public Methods

        public void StartQuiz()
        {
            // Removing the listeners of an earlier start keeps a repeated StartQuiz from making
            // one click count twice.
            EndQuiz();

            for (int i = 0; i < answerButtons.Count; i++)
            {
                // A fresh copy per pass gives each lambda its own button index instead of the
                // shared loop variable's final value.
                int answer = i;
                answerButtons[i].onClick.AddListener(() => onAnswerButtonSubmitted(answer));
            }

            currentQuestion = 0;
            showQuestion();
        }

        public void EndQuiz()
        {
            currentQuestion = -1;

            foreach (Button button in answerButtons)
            {
                button.onClick.RemoveAllListeners();
            }
        }

        #endregion

        #region Private Methods

        void showQuestion()
        {
            QuizQuestion question = questions[currentQuestion];
            setText(questionText, question.Question);

            // Buttons beyond the question's answers are hidden.
            for (int i = 0; i < answerButtons.Count; i++)
            {
                bool used = i < question.Answers.Count;
                answerButtons[i].gameObject.SetActive(used);
                if (used)
                {
                    // setText skips a button without a LocalisedUIText child, so that button keeps
                    // its old label.
                    setText(answerButtons[i].GetComponentInChildren<LocalisedUIText>(), question.Answers[i]);
                }
            }
        }

        void setText(LocalisedUIText text, CBDatabaseRef key)
        {
            if (text != null)
            {
                text.Key = key;
                text.UpdateText();
            }
        }

        void onAnswerButtonSubmitted(int answer)
        {
            if (currentQuestion < 0)
            {
                return;
            }

            if (answer != questions[currentQuestion].CorrectAnswer)
            {
                if (FailedQuizEvent != null)
                {
                    FailedQuizEvent();
                }
                // currentQuestion is left as it is, so the same question stays shown and further
                // clicks still count until EndQuiz is called.
                return;
            }

            // Example: with three questions, a right answer on the third makes currentQuestion 3,
            // which equals Count, so PassedQuizEvent fires instead of showQuestion.
            currentQuestion++;
            if (currentQuestion < questions.Count)
            {
                showQuestion();
            }
            else if (PassedQuizEvent != null)
            {
                PassedQuizEvent();
            }
        }

        #endregion
    }
}
