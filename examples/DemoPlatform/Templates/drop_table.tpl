DROP {path::subtype==type::table.temporary?TEMPORARY }TABLE {path::[owner].[name]}
