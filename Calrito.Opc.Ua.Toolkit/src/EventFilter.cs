using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Selects the event fields a monitored item reports
	/// </summary>
	public class EventFilter : MonitoringFilter
	{
		private Calrito.Opc.Ua.Sdk.EventFilter m_wrapped;
		private List<SelectOperand> m_selectClauses;

		public EventFilter()
		{
			m_wrapped = new Calrito.Opc.Ua.Sdk.EventFilter();
			m_selectClauses = new List<SelectOperand>();
		}

		/// <summary>
		/// Selects the property of the event type
		/// </summary>
		public void AddSelectClause(NodeId eventTypeId, QualifiedName propertyName)
		{
			Calrito.Opc.Ua.Sdk.SimpleAttributeOperand operand = new Calrito.Opc.Ua.Sdk.SimpleAttributeOperand(
				eventTypeId == null ? null : eventTypeId.Wrapped,
				propertyName == null ? null : propertyName.Wrapped);
			m_wrapped.SelectClauses.Add(operand);
			m_selectClauses.Add(new SelectOperand(operand));
		}

		/// <summary>
		/// The selected fields, in order
		/// </summary>
		public IList<SelectOperand> SelectClauses
		{
			get { return new ReadOnlyCollection<SelectOperand>(m_selectClauses); }
		}

		internal override Calrito.Opc.Ua.Sdk.MonitoringFilter Wrapped
		{
			get { return m_wrapped; }
		}
	}
}
