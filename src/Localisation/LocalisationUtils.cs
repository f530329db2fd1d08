/*
 * Declares language kinds, text only or text with voice, and the case transforms applied to text.
 */
namespace ZalveTec.Localisation
{
  public enum LanguageTypeEnum
  {
    TextOnly,
    TextAndVoice
  }

  public enum TextTransformEnum
  {
    None,
    Uppercase,
    Lowercase
  }
}
