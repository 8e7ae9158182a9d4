using AnalysisLibrary.Routines;
using AnalysisLibrary;

namespace AnalysisLibrary
{
}
