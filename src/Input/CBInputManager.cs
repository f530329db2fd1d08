using InControl;

namespace ZalveTec.Input
{
}
