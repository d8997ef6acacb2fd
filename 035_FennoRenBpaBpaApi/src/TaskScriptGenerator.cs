/*
 * Builds a "Sub Task_Run" script from a graph of steps. Callers first add decision, action and
 * event entries. Next they wire flows between existing ids, which raises the in- and out-arrow
 * counters on both ends. Then they call GenerateScript with the start id and read the text with
 * GetScript. Generation validates the graph and chooses between two forms. The straight form
 * inlines each step after its predecessor. The loop form is a Do / Select Case NextStep
 * dispatcher, used when steps are re-entered or entered by events. All builders share the buffer,
 * the indent level and the mode flags held in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskScriptGenerator : ITaskScriptGenerator
	{
		/// <summary>
		/// These resource ids go to the language provider together with each fallback text.
		/// InsertParams and InsertStepMode pass the same numbers as literals.
		/// </summary>
		private const uint CID_IWTSKCNTR2 = 26u;
		private const uint IDS_SCRIPTCOMMENT_SETSOURCE = 432u;
		private const uint IDS_SCRIPTCOMMENT_RUNACTION = 431u;
		private const uint IDS_SCRIPTCOMMENT_SETACTIVEMODE = 449u;
		private readonly OrphanStepExceptionFactory _orphanStepExceptionFactory;
		private readonly DecisionOnlyTaskExceptionFactory _decisionOnlyTaskExceptionFactory;
		private readonly NoStepsExceptionFactory _noStepsExceptionFactory;
		private readonly ILanguageProvider _languageProvider;
		/// <summary>
		/// This output buffer is replaced at the start of each generation, and again when loop-form
		/// output is discarded.
		/// </summary>
		private StringBuilder m_strScript;
		private bool m_bScriptGenerated;
		/// <summary>
		/// Steps are kept in insertion order. Id lookups take the first match, so a repeated id
		/// hides the later entries.
		/// </summary>
		private List<ScriptEntry> m_prgScriptEntries = new List<ScriptEntry>();
		private int m_dwStartID;
		private int m_dwIndent;
		private bool m_bSingleEntryPoint;
		/// <summary>
		/// When true, the loop form with NextStep dispatch is emitted. Verification sets it when a
		/// step has several in-arrows or the start is targeted by an action or branch.
		/// GenerateScript sets it when events enter at other steps.
		/// </summary>
		private bool m_bRecurseMode;
		/// <summary>
		/// This is set when a chunk emits a NextStep jump, or when any decision branches to the
		/// step being built. If it stays false with a single entry point, the loop form is thrown
		/// away.
		/// </summary>
		private bool m_bRecursionUsed;
		/// <summary>
		/// This flag is true when the last appended text ended in '\n', so the next append begins a
		/// line and receives indentation.
		/// </summary>
		private bool m_bDoIndent;

		public TaskScriptGenerator(OrphanStepExceptionFactory orphanStepExceptionFactory, DecisionOnlyTaskExceptionFactory decisionOnlyTaskExceptionFactory, NoStepsExceptionFactory noStepsExceptionFactory, ILanguageProvider languageProvider)
		{
			_orphanStepExceptionFactory = orphanStepExceptionFactory;
			_decisionOnlyTaskExceptionFactory = decisionOnlyTaskExceptionFactory;
			_noStepsExceptionFactory = noStepsExceptionFactory;
			_languageProvider = languageProvider;
		}

		/// <summary>
		/// Fills branch slot dwExprIdx of a decision. The index must be below the count given to
		/// AddDecisionEntry. A blank expression becomes "True". Both ids must already be added,
		/// because both lookups throw on a missing id.
		/// </summary>
		public void SetCondEntryFlow(int dwEntryId, int dwExprIdx, string szExpr, int dwToId, bool bIsElse)
		{
			ScriptEntry scriptEntry = FindEntryById(dwEntryId, true);
			scriptEntry.DoEntryTypeJob<ConditionEntry>(delegate (ConditionEntry c)
			{
				c.prgExpr[dwExprIdx] = new BranchExpression();
				c.prgExpr[dwExprIdx].bIsElse = bIsElse;
				c.prgExpr[dwExprIdx].bstrExpression = ((string.IsNullOrWhiteSpace(szExpr)) ? "True" : szExpr);
				c.prgExpr[dwExprIdx].dwToId = dwToId;
			});
			// These counters drive validation and decide whether a target is inlined or jumped to
			// by name.
			scriptEntry.dwOutArrows++;
			ScriptEntry targetEntry = FindEntryById(dwToId);
			targetEntry.dwInArrows++;
		}

		/// <summary>
		/// Only one successor is stored for an action or event, yet every call raises both
		/// counters.
		/// </summary>
		public void SetActionOrEventEntryFlow(int dwEntryId, int dwToId)
		{
			ScriptEntry scriptEntry = FindEntryById(dwEntryId);
			if (scriptEntry == null)
			{
				throw new ApplicationException($"SG_E_ENTRYNOTFOUND - to {dwEntryId}");
			}
			((IToEntry)scriptEntry.Entry).dwToId = dwToId;
			scriptEntry.dwOutArrows++;
			scriptEntry = FindEntryById(dwToId);
			if (scriptEntry == null)
			{
				throw new ApplicationException($"SG_E_ENTRYNOTFOUND - to {dwToId}");
			}
			scriptEntry.dwInArrows++;
		}

		/// <summary>
		/// dwExpressions fixes the number of branch slots. Building reads every slot, so each one
		/// must be filled through SetCondEntryFlow.
		/// </summary>
		public void AddDecisionEntry(int dwEntryId, int dwExpressions, string szDecisionName)
		{
			ScriptEntry item = new ScriptEntry
			{
				bIncluded = false,
				dwInArrows = 0,
				dwOutArrows = 0,
				dwId = dwEntryId,
				szName = szDecisionName,
				Entry = new ConditionEntry
				{
					prgExpr = new BranchExpression[dwExpressions]
				}
			};
			m_prgScriptEntries.Add(item);
		}

		public void AddActionCallEntry(int dwEntryId, string szActionName, ParameterMap[] pParamMap, bool bHasOutput)
		{
			ScriptEntry item = new ScriptEntry
			{
				bIncluded = false,
				dwInArrows = 0,
				dwOutArrows = 0,
				dwId = dwEntryId,
				szName = szActionName,
				Entry = new ActionEntry
				{
					dwToId = 0,
					bHasOutput = bHasOutput,
					prgParamMap = pParamMap
				}
			};
			m_prgScriptEntries.Add(item);
		}

		public void AddEventCallEntry(int dwEntryId, string szEventName)
		{
			ScriptEntry item = new ScriptEntry
			{
				bIncluded = false,
				dwInArrows = 0,
				dwOutArrows = 0,
				dwId = dwEntryId,
				szName = szEventName,
				Entry = new EventEntry
				{
					dwToId = 0
				}
			};
			m_prgScriptEntries.Add(item);
		}

		/// <summary>
		/// The text is available once GenerateScript has run, and it stays available until the next
		/// generation.
		/// </summary>
		public string GetScript()
		{
			if (!m_bScriptGenerated)
			{
				throw new ApplicationException("SG_E_SCRIPT_NOT_GENERATED");
			}
			return m_strScript.ToString();
		}

		/// <summary>
		/// Example: for A→B→C started at A, every in-count is at most 1 and no event points
		/// elsewhere. The mode stays straight, so B and C are inlined after A.
		/// </summary>
		public void GenerateScript(int dwStartId, bool throwFlowErrors)
		{
			m_strScript = new StringBuilder();
			m_bScriptGenerated = false;
			m_dwStartID = dwStartId;
			m_dwIndent = 0;
			// A false result means a flow error while throwFlowErrors is off. The buffer is left
			// empty but still marked generated, so GetScript returns "".
			if (VerifyScriptObjects(throwFlowErrors))
			{
				CheckForMultipleEntryPoints();
				if (!m_bSingleEntryPoint)
				{
					m_bRecurseMode = true;
				}
				if (m_bRecurseMode)
				{
					GenerateScriptRecursiveMode();
					// The loop form is kept if a jump was needed or other entry points exist.
					// Otherwise the buffer is reset and rebuilt in the straight form.
					if (!m_bRecursionUsed && m_bSingleEntryPoint)
					{
						m_bRecurseMode = false;
						m_strScript = new StringBuilder();
					}
				}
				if (!m_bRecurseMode)
				{
					GenerateScriptNonRecursiveMode();
				}
			}
			else
			{
				m_strScript = new StringBuilder();
				m_bRecurseMode = false;
			}
			m_bScriptGenerated = true;
		}

		/// <summary>
		/// Zero steps always throws. A lone decision, or any step with no arrows among several
		/// steps, returns false or throws depending on throwFlowErrors. This method also clears
		/// bIncluded on every step.
		/// </summary>
		private bool VerifyScriptObjects(bool throwFlowErrors)
		{
			int entryCount = m_prgScriptEntries.Count();
			if (entryCount == 0)
			{
				throw _noStepsExceptionFactory();
			}
			// A lone action or event passes; a lone decision cannot form a flow.
			if (entryCount == 1 && m_prgScriptEntries[0].Entry is ConditionEntry)
			{
				if (!throwFlowErrors)
				{
					return false;
				}
				throw _decisionOnlyTaskExceptionFactory();
			}
			else if (entryCount > 1)
			{
				int dwPos = 0;
				while (dwPos < m_prgScriptEntries.Count())
				{
					m_prgScriptEntries[dwPos].bIncluded = false;
					if (m_prgScriptEntries[dwPos].dwInArrows == 0 && m_prgScriptEntries[dwPos].dwOutArrows == 0)
					{
						if (!throwFlowErrors)
						{
							return false;
						}
						throw _orphanStepExceptionFactory(m_prgScriptEntries[dwPos].szName);
					}
					if (m_prgScriptEntries[dwPos].dwInArrows > 1)
					{
						m_bRecurseMode = true;
					}
					// An incoming arrow on the start means a loop back to it. The inner scan turns
					// on loop mode only if an action or a branch points at the start; an event
					// pointing there does not.
					if (m_prgScriptEntries[dwPos].dwInArrows > 0 && m_prgScriptEntries[dwPos].dwId == m_dwStartID)
					{
						int dwPos2 = 0;
						while (dwPos2 < m_prgScriptEntries.Count())
						{
							m_prgScriptEntries[dwPos2].DoEntryTypeJob<ActionEntry>(delegate (ActionEntry act)
							{
								if (act.dwToId == m_prgScriptEntries[dwPos].dwId)
								{
									m_bRecurseMode = true;
								}
							});
							m_prgScriptEntries[dwPos2].DoEntryTypeJob<ConditionEntry>(delegate (ConditionEntry cond)
							{
								BranchExpression[] prgExpr = cond.prgExpr;
								foreach (BranchExpression branchExpression in prgExpr)
								{
									if (branchExpression.dwToId == m_prgScriptEntries[dwPos].dwId)
									{
										m_bRecurseMode = true;
										break;
									}
								}
							});
							dwPos2++;
						}
					}
					dwPos++;
				}
			}
			return true;
		}

		/// <summary>
		/// After inlining from the start, every decision must have an outgoing arrow and the start
		/// must have been included. Otherwise SG_E_INCOMPLETE_FLOW is thrown.
		/// </summary>
		private void GenerateScriptNonRecursiveMode()
		{
			AppendScript("Sub Task_Run()" + Environment.NewLine);
			m_dwIndent++;
			AppendScript(Environment.NewLine);
			ScriptEntry scriptEntry = FindEntryById(m_dwStartID);
			if (scriptEntry == null)
			{
				throw new ApplicationException("SG_E_ENTRYNOTFOUND");
			}
			BuildScriptChunk(scriptEntry);
			foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
			{
				prgScriptEntry.DoEntryTypeJob(delegate (ConditionEntry cond)
				{
					if (prgScriptEntry.dwOutArrows == 0)
					{
						throw new ApplicationException("SG_E_INCOMPLETE_FLOW");
					}
				});
				if (!prgScriptEntry.bIncluded && prgScriptEntry.dwId == m_dwStartID)
				{
					throw new ApplicationException("SG_E_INCOMPLETE_FLOW");
				}
			}
			m_dwIndent--;
			AppendScript(Environment.NewLine);
			AppendScript("End Sub" + Environment.NewLine);
		}

		/// <summary>
		/// Writes one step, then recurses into each successor that is reached only through this
		/// path. Example: with A→B and C→B, B has two in-arrows. A's chunk therefore ends with
		/// NextStep = "B", and B gets its own Case later.
		/// </summary>
		private void BuildScriptChunk(ScriptEntry pEntry)
		{
			bool bEventTarget = false;
			// The scan stops at the first event that targets this step.
			for (int i = 0; i < m_prgScriptEntries.Count && !bEventTarget; i++)
			{
				ScriptEntry scriptEntry = m_prgScriptEntries[i];
				scriptEntry.DoEntryTypeJob<EventEntry>(delegate (EventEntry evnt)
				{
					if (evnt.dwToId == pEntry.dwId)
					{
						bEventTarget = true;
					}
				});

			}
			// Any decision that branches to this step marks recursion as used, and this happens in
			// either mode.
			foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
			{
				prgScriptEntry.DoEntryTypeJob<ConditionEntry>(delegate (ConditionEntry cond)
				{
					BranchExpression[] prgExpr = cond.prgExpr;
					foreach (BranchExpression branchExpression in prgExpr)
					{
						if (branchExpression.dwToId == pEntry.dwId)
						{
							m_bRecursionUsed = true;
							break;
						}
					}
				});
			}
			bool bCaseIndented = false;
			// In loop mode, a step that can be jumped to opens its own Case label. That covers an
			// event target, a step with several in-arrows, a re-entered start, or the start when
			// there are other entry points. The extra indent is undone at the end.
			if ((bEventTarget || pEntry.dwInArrows > 1 || (pEntry.dwInArrows > 0 && pEntry.dwId == m_dwStartID) || (pEntry.dwId == m_dwStartID && !m_bSingleEntryPoint)) && m_bRecurseMode)
			{
				AppendScript("Case \"");
				AppendScript(pEntry.szName);
				AppendScript("\"" + Environment.NewLine);
				m_dwIndent++;
				bCaseIndented = true;
			}
			pEntry.DoEntryTypeJob<ActionEntry>(delegate (ActionEntry act)
			{
				InsertParams(act);
				InsertStepMode(pEntry.szName, act);
				// The literal is the fallback text, and the step name is passed as its format
				// argument.
				string runActionComment = _languageProvider.ResolveStringDefault(CID_IWTSKCNTR2, IDS_SCRIPTCOMMENT_RUNACTION, "'<Run Action '" + pEntry.szName + "'>" + Environment.NewLine, pEntry.szName);
				AppendScript(runActionComment);
				AppendScript("Steps(\"");
				AppendScript(pEntry.szName);
				AppendScript("\").Run" + Environment.NewLine);
				pEntry.bIncluded = true;
				// In loop mode a terminal action must leave the Sub, because NextStep is unchanged
				// and the Do loop would run the same Case again. In straight mode the flow simply
				// reaches End Sub.
				if (pEntry.dwOutArrows == 0)
				{
					if (m_bRecurseMode)
					{
						AppendScript("Exit Sub" + Environment.NewLine);
					}
				}
				else
				{
					ScriptEntry scriptEntry = FindEntryById(act.dwToId);
					if (scriptEntry == null)
					{
						throw new ApplicationException("SG_E_ENTRYNOTFOUND");
					}
					// A target is inlined if it has at most one in-arrow and is not the start with
					// an in-arrow. For example, a non-start target with in-count 1 is inlined, and
					// one with in-count 2 is jumped to.
					if (scriptEntry.dwInArrows <= 1 && (scriptEntry.dwInArrows <= 0 || scriptEntry.dwId != m_dwStartID))
					{
						BuildScriptChunk(scriptEntry);
					}
					else
					{
						AppendScript("NextStep = \"");
						AppendScript(scriptEntry.szName);
						AppendScript("\"" + Environment.NewLine);
						m_bRecursionUsed = true;
					}
				}
			});
			pEntry.DoEntryTypeJob<ConditionEntry>(delegate (ConditionEntry cond)
			{
				// int.MaxValue means there is no else branch. If several branches are marked else,
				// the last one is used.
				int elseIndex = int.MaxValue;
				pEntry.bIncluded = true;
				bool isFirstBranch = true;
				for (int i = 0; i < cond.prgExpr.Length; i++)
				{
					BranchExpression branchExpression = cond.prgExpr[i];
					if (branchExpression.bIsElse)
					{
						elseIndex = i;
						continue;
					}
					// Non-else branches become an If/ElseIf chain in array order.
					if (isFirstBranch)
					{
						AppendScript("If ");
						isFirstBranch = false;
					}
					else
					{
						AppendScript("ElseIf ");
					}
					AppendScript(branchExpression.bstrExpression);
					AppendScript(" Then" + Environment.NewLine);
					m_dwIndent++;
					ScriptEntry scriptEntry = FindEntryById(branchExpression.dwToId);
					if (scriptEntry == null)
					{
						throw new ApplicationException("SG_E_ENTRYNOTFOUND");
					}
					if (scriptEntry.dwInArrows <= 1 && (scriptEntry.dwInArrows <= 0 || scriptEntry.dwId != m_dwStartID))
					{
						BuildScriptChunk(scriptEntry);
					}
					else
					{
						AppendScript("NextStep = \"");
						AppendScript(scriptEntry.szName);
						AppendScript("\"" + Environment.NewLine);
					}
					m_dwIndent--;
				}
				if (elseIndex != int.MaxValue)
				{
					AppendScript("Else" + Environment.NewLine);
					m_dwIndent++;
					BranchExpression expr = cond.prgExpr[elseIndex];
					ScriptEntry elseTarget = FindEntryById(expr.dwToId);
					if (elseTarget == null)
					{
						throw new ApplicationException("SG_E_ENTRYNOTFOUND");
					}
					if (elseTarget.dwInArrows <= 1 && (elseTarget.dwInArrows <= 0 || elseTarget.dwId != m_dwStartID))
					{
						BuildScriptChunk(elseTarget);
					}
					else
					{
						AppendScript("NextStep = \"");
						AppendScript(elseTarget.szName);
						AppendScript("\"" + Environment.NewLine);
					}
					m_dwIndent--;
				}
				else
				{
					// Without an else branch, a state that matches no condition ends the Sub.
					AppendScript("Else" + Environment.NewLine);
					m_dwIndent++;
					AppendScript("Exit Sub" + Environment.NewLine);
					m_dwIndent--;
				}
				AppendScript("End If" + Environment.NewLine);
			});
			if (bCaseIndented)
			{
				m_dwIndent--;
			}
		}

		/// <summary>
		/// Writes one assignment for each mapping from a source step's parameter to this step's
		/// parameter. When neither side is by value, a localized comment is added and the line gets
		/// a Set prefix for object assignment.
		/// </summary>
		private void InsertParams(ActionEntry act)
		{
			if (act.prgParamMap != null)
			{
                foreach (ParameterMap cMap in act.prgParamMap)
                {
                    if (!cMap.FromParamInfo.bByValue && !cMap.DestParamInfo.bByValue)
                    {
                        string defaultComment = "'<Set the " + cMap.DestParamInfo.szParamName + " of '" + cMap.DestParamInfo.szActionName + "' to " + cMap.FromParamInfo.szParamName + " of '" + cMap.FromParamInfo.szActionName + "'>" + Environment.NewLine;
                        AppendScript(_languageProvider.ResolveStringDefault(26u, 432u, defaultComment, cMap.DestParamInfo.szParamName, cMap.DestParamInfo.szActionName, cMap.FromParamInfo.szParamName, cMap.FromParamInfo.szActionName));
                        AppendScript("Set ");
                    }
                    AppendScript("Steps(\"" + cMap.DestParamInfo.szActionName + "\")." + cMap.DestParamInfo.szParamName + " = Steps(\"" + cMap.FromParamInfo.szActionName + "\")." + cMap.FromParamInfo.szParamName + Environment.NewLine);
                }
            }
		}

		/// <summary>
		/// Returns true when any other action maps a parameter whose source action is named
		/// entryName. The action itself is skipped by reference comparison of its entry object.
		/// </summary>
		private bool IsStepOutputConsumed(string entryName, ActionEntry act)
		{
			foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
			{
				if (prgScriptEntry.Entry != act)
				{
					bool bOutputConsumed = false;
					prgScriptEntry.DoEntryTypeJob<ActionEntry>(delegate (ActionEntry actCurrentScriptEntry)
					{
						int mapIndex = (actCurrentScriptEntry.prgParamMap == null) ? -1 : SearchParamMapFromField(actCurrentScriptEntry.prgParamMap, entryName);
						bOutputConsumed = mapIndex >= 0;
					});
					if (bOutputConsumed)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the position of the first mapping whose source action name is exactly equal
		/// (ordinal, case-sensitive), or -1 if none matches.
		/// </summary>
		private int SearchParamMapFromField(IEnumerable<ParameterMap> prgParamMap, string szActionName)
		{
			int mapIndex = 0;
			foreach (ParameterMap paramMap in prgParamMap)
			{
				if (paramMap.FromParamInfo.szActionName == szActionName)
				{
					return mapIndex;
				}
				mapIndex++;
			}
			return -1;
		}

		/// <summary>
		/// An action with output that no other step consumes gets ActiveMode set to True before it
		/// runs. Its fallback comment describes this as running the loop.
		/// </summary>
		private void InsertStepMode(string entryName, ActionEntry act)
		{
			if (act.bHasOutput)
			{
				if (!IsStepOutputConsumed(entryName, act))
				{
					string szComment = "'<Set the step's ActiveMode property to run the loop>" + Environment.NewLine;
					szComment = _languageProvider.ResolveStringDefault(26u, 449u, szComment);
					AppendScript(szComment);
					string szScript = "Steps(\"" + entryName + "\").ActiveMode = True" + Environment.NewLine;
					AppendScript(szScript);
				}
			}
		}

		/// <summary>
		/// Returns the first entry with this id. It returns null only when raiseIfNotFound is
		/// false; the default throws instead.
		/// </summary>
		private ScriptEntry FindEntryById(int dwId, bool raiseIfNotFound = true)
		{
			ScriptEntry scriptEntry = m_prgScriptEntries.Where((ScriptEntry se) => se.dwId == dwId).FirstOrDefault();
			if (scriptEntry == null && raiseIfNotFound)
			{
				throw new ApplicationException(string.Format("SG_E_ENTRYNOTFOUND - {0}", dwId));
			}
			return scriptEntry;
		}

		/// <summary>
		/// When there are other entry points or the start is re-entered, the first NextStep is
		/// chosen before the loop, from FiredBy if events exist. In that case the start's chunk
		/// becomes a Case inside the loop. Otherwise the start's chunk runs once before the loop.
		/// </summary>
		private void GenerateScriptRecursiveMode()
		{
			bool startInLoop = false;
			AppendScript("Sub Task_Run()" + Environment.NewLine);
			m_dwIndent++;
			AppendScript(Environment.NewLine);
			AppendScript("Dim NextStep" + Environment.NewLine);
			AppendScript(Environment.NewLine);
			ScriptEntry startEntry = FindEntryById(m_dwStartID);
			if (startEntry == null)
			{
				throw new ApplicationException("SG_E_ENTRYNOTFOUND");
			}
			if (!m_bSingleEntryPoint || startEntry.dwInArrows > 0)
			{
				bool bTriggeredByEvent = false;
				foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
				{
					prgScriptEntry.DoEntryTypeJob<EventEntry>(delegate (EventEntry evnt)
					{
						// Any event aimed at a step other than the start enables dispatch on
						// FiredBy.
						if (evnt.dwToId != m_dwStartID)
						{
							bTriggeredByEvent = true;
						}
					});
				}
				if (bTriggeredByEvent)
				{
					AppendScript("Select Case FiredBy" + Environment.NewLine);
					m_dwIndent++;
					using (List<ScriptEntry>.Enumerator enumerator = m_prgScriptEntries.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							ScriptEntry cESE = enumerator.Current;
							cESE.DoEntryTypeJob<EventEntry>(delegate (EventEntry evnt)
							{
								// An event whose target id is unknown gets no Case, so it falls to
								// Case Else, which goes to the start.
								ScriptEntry eventTarget = FindEntryById(evnt.dwToId, false);
								if (eventTarget != null)
								{
									AppendScript("Case \"");
									AppendScript(cESE.szName);
									AppendScript("\"" + Environment.NewLine);
									m_dwIndent++;
									AppendScript("NextStep = \"");
									AppendScript(eventTarget.szName);
									AppendScript("\"" + Environment.NewLine);
									m_dwIndent--;
								}
							});
						}
					}
					ScriptEntry fallbackEntry = FindEntryById(m_dwStartID);
					AppendScript("Case Else" + Environment.NewLine);
					m_dwIndent++;
					AppendScript("NextStep = \"");
					AppendScript(fallbackEntry.szName);
					AppendScript("\"" + Environment.NewLine);
					m_dwIndent--;
					AppendScript("End Select" + Environment.NewLine + Environment.NewLine);
					startInLoop = true;
					m_dwIndent--;
				}
				else
				{
					AppendScript("NextStep = \"");
					AppendScript(startEntry.szName);
					AppendScript("\"" + Environment.NewLine + Environment.NewLine);
					startInLoop = true;
				}
			}
			else
			{
				BuildScriptChunk(startEntry);
			}
			AppendScript("Do" + Environment.NewLine);
			m_dwIndent++;
			AppendScript("Select Case NextStep" + Environment.NewLine);
			m_dwIndent++;
			if (startInLoop)
			{
				BuildScriptChunk(startEntry);
			}
			// Each step not yet written that has several in-arrows or is an event target gets its
			// own Case. Steps with a single in-arrow were already inlined into their predecessor.
			// A decision with no outgoing arrow aborts.
			foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
			{
				bool bEventTarget = false;
				prgScriptEntry.DoEntryTypeJob<ConditionEntry>(delegate (ConditionEntry cond)
				{
					if (prgScriptEntry.dwOutArrows == 0)
					{
						throw new ApplicationException("SG_E_INCOMPLETE_FLOW");
					}
				});
				for (int i = 0; i < m_prgScriptEntries.Count && !bEventTarget; i++)
				{
					ScriptEntry scriptEntry = m_prgScriptEntries[i];
					scriptEntry.DoEntryTypeJob<EventEntry>(delegate (EventEntry evnt)
					{
						if (evnt.dwToId == prgScriptEntry.dwId)
						{
							bEventTarget = true;
						}
					});
				}
				// | binds tighter than &&, so this reads: not yet included and (more than one
				// in-arrow or an event target).
				if (!prgScriptEntry.bIncluded && prgScriptEntry.dwInArrows > 1 | bEventTarget)
				{
					BuildScriptChunk(prgScriptEntry);
				}
			}
			m_dwIndent--;
			AppendScript("End Select" + Environment.NewLine);
			m_dwIndent--;
			AppendScript("Loop" + Environment.NewLine);
			AppendScript(Environment.NewLine);
			m_dwIndent--;
			AppendScript(Environment.NewLine);
			AppendScript("End Sub" + Environment.NewLine);
		}

		/// <summary>
		/// The single entry point holds unless some event points at a step other than the start.
		/// </summary>
		private void CheckForMultipleEntryPoints()
		{
			m_bSingleEntryPoint = true;
			foreach (ScriptEntry prgScriptEntry in m_prgScriptEntries)
			{
				prgScriptEntry.DoEntryTypeJob<EventEntry>(delegate (EventEntry evnt)
				{
					if (evnt.dwToId != m_dwStartID)
					{
						m_bSingleEntryPoint = false;
					}
				});
			}
		}

		/// <summary>
		/// Indents four spaces per level, only at the start of a line. Example: at level 2, "Case
		/// \"" gets 8 spaces, then the name and "\"\n" follow unindented on the same line. An empty
		/// string leaves the flag unchanged.
		/// </summary>
		private void AppendScript(string szScript)
		{
			string indentUnit = "    ";
			int length;
			if (m_bDoIndent)
			{
				for (int i = 0; i < m_dwIndent; i++)
				{
					m_strScript.Append(indentUnit);
				}
			}
			m_strScript.Append(szScript);
			length = szScript.Length;
			if (length > 0)
			{
				if (szScript[length - 1] == '\n')
				{
					m_bDoIndent = true;
				}
				else
				{
					m_bDoIndent = false;
				}
			}
		}
	}
}
