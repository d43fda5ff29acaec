CREATE {prop::Clustered?CLUSTERED }INDEX ON {path::[owner].[name]} ({prop::Name})
